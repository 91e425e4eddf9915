/*
 * A dock window content offering one button per document type for adding a new one. A click is
 * mapped by the button's name to a DocumentType and passed, with the parent DockWindow, to the
 * OnClickOnButtonTypBadania delegate. On load, each checked type's button is enabled only if the
 * current thread principal has permission for it. The parent is only known once
 * GetDockWindowContent has been called through the DockWindow's Content setter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CSharpClasses.Common;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.MainContentGov.Badania;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using BadanieType = BridaZa.Stuff.General.Documents.DocumentType;

namespace BridaZa.MainContentGov
{
    /// <summary>
    /// Interaction logic for DodajBadanieDockWindow.xaml
    /// </summary>
    public partial class DodajBadanieDockWindow : UserControl, IDockWindowContent
    {
        MainWindow _mainWindow;
        DockWindow _parentDockWindow;
        internal delegate void ButtonTypBadaniaEventHandler(DockWindow dockWindow, BadanieType badanieType);
        /// <summary>
        /// Assigned by the owner; without it, clicks do nothing at all.
        /// </summary>
        internal ButtonTypBadaniaEventHandler OnClickOnButtonTypBadania;

        public DodajBadanieDockWindow(MainWindow mainWindow)
        {
            this._mainWindow = mainWindow;
            InitializeComponent();
            txtCzekaj.Visibility = Visibility.Hidden;
        }

        #region IDockWindowContent member

        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            // The stored parent is what FireClickOnButtonDodaj passes to the handler.
            this._parentDockWindow = parentOfContent;
            return this;
        }

        public FrameworkElement GetDockWindowMenu()
        {
            return null;
        }

        public FrameworkElement GetDockWindowBottomMenu()
        {
            return null;
        }

        /// <summary>
        /// Null bars leave the parent DockWindow's BarMenu and BottomMenu null.
        /// </summary>
        public MenuBarModelView TopMenuBar => null;

        public MenuBarModelView BottomMenuBar => null;

        public DockWindow DockWindow => _parentDockWindow;

        #endregion

        private void btDodajBadanie_Click(object sender, RoutedEventArgs e)
        {
            var senderName = ((FrameworkElement)sender).Name;
            // Names not listed do nothing; btDodajKODJ maps to DJ and btDodajKarteW to KOKW.
            switch (senderName)
            {
                    case "btDodajKORP": FireClickOnButtonDodaj(BadanieType.KORP); break;
                    case "btDodajKOZE": FireClickOnButtonDodaj(BadanieType.KOZE); break;
                    case "btDodajKOGS": FireClickOnButtonDodaj(BadanieType.KOGS); break;
                    case "btDodajKOLD": FireClickOnButtonDodaj(BadanieType.KOLD); break;
                    case "btDodajKOSF": FireClickOnButtonDodaj(BadanieType.KOSF); break;
                    case "btDodajKODJ": FireClickOnButtonDodaj(BadanieType.DJ); break;
                    case "btDodajKarteW": FireClickOnButtonDodaj(BadanieType.KOKW); break;
            }
        }

        private void FireClickOnButtonDodaj(BadanieType typBadania)
        {
            // The wait cursor lasts until the handler returns, since the handler runs
            // synchronously inside the using block.
            using (new WaitCursor())
            {
                if (OnClickOnButtonTypBadania != null)
                {
                    txtCzekaj.Visibility = Visibility.Visible;
                    gridMain.IsEnabled = false;
                    // Invoking an empty action at Render priority lets pending rendering run, so
                    // the wait text and disabled grid appear before the handler starts.
                    this.Dispatcher.Invoke(DispatcherPriority.Render, new System.Action(()=>{}));
                    OnClickOnButtonTypBadania(this._parentDockWindow, typBadania);
                }
            }
        }
        
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast expects the thread principal to be a KomPrincipal. Five types are checked,
            // each enabling its button and hiding its no-permission note, or the reverse. The KOGS
            // and KOLD buttons are not touched here.
            KomPrincipal principal = (KomPrincipal)System.Threading.Thread.CurrentPrincipal;
            
            //KORP
            if(principal.HasPermissionForBadanie(BadanieType.KORP))
            {
                this.btDodajKORP.IsEnabled = true;
                this.tbNoPermissionKorp.Visibility = Visibility.Hidden;
            }
            else
            {
                this.btDodajKORP.IsEnabled = false;
                this.tbNoPermissionKorp.Visibility = Visibility.Visible;
            }
            //KOZE
            if (principal.HasPermissionForBadanie(BadanieType.KOZE))
            {
                this.btDodajKOZE.IsEnabled = true;
                this.tbNoPermissionKoze.Visibility = Visibility.Hidden;
            }
            else
            {
                this.btDodajKOZE.IsEnabled = false;
                this.tbNoPermissionKoze.Visibility = Visibility.Visible;
            }
            //KOSF
            if (principal.HasPermissionForBadanie(BadanieType.KOSF))
            {
                this.btDodajKOSF.IsEnabled = true;
                this.tbNoPermissionKosf.Visibility = Visibility.Hidden;
            }
            else
            {
                this.btDodajKOSF.IsEnabled = false;
                this.tbNoPermissionKosf.Visibility = Visibility.Visible;
            }
            //DJ
            if (principal.HasPermissionForBadanie(BadanieType.DJ))
            {
                this.btDodajKODJ.IsEnabled = true;
                this.tbNoPermissionKodj.Visibility = Visibility.Hidden;
            }
            else
            {
                this.btDodajKODJ.IsEnabled = false;
                this.tbNoPermissionKodj.Visibility = Visibility.Visible;
            }
            //KOKW
            if (principal.HasPermissionForBadanie(BadanieType.KOKW))
            {
                this.btDodajKarteW.IsEnabled = true;
                this.tbNoPermissionKartaW.Visibility = Visibility.Hidden;
            }
            else
            {
                this.btDodajKarteW.IsEnabled = false;
                this.tbNoPermissionKartaW.Visibility = Visibility.Visible;
            }
            return;
        }

        public void CloseContent()
        {
        }

        /// <summary>
        /// No owner content is reported.
        /// </summary>
        public IDockWindowContent OwnerDockWindow
        {
            get { return null; }
        }
    }
}
