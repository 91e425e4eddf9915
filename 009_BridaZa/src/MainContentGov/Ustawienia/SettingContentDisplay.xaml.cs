/*
 * A WPF control that shows one setting's editor inside a dock window. It receives the main window,
 * the settings container and the setting object at construction. When the dock window asks for
 * content, GetDockWindowContent stores that dock window, builds the setting's element, and
 * publishes it as ViewModel and its view as Child. Titles come from the setting and the back
 * command from the container; switching or closing the content closes the setting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using BridaZa.Stuff;
using BridaZa.Stuff.Services.Modules.Interfaces;

namespace BridaZa.MainContentGov.Ustawienia
{
    /// <summary>
    /// Interaction logic for SettingContentDisplay.xaml
    /// </summary>
    public partial class SettingContentDisplay : UserControl, IDockWindowContentSetting, IBridaZaSettingParent
    {
        public static readonly DependencyProperty ChildProperty =
    DependencyProperty.Register("Child", typeof(FrameworkElement), typeof(SettingContentDisplay));

        /// <summary>
        /// Registered under the name ModelView, although the wrapper property below is called
        /// ViewModel; the wrapper reads and writes this property.
        /// </summary>
        public static readonly DependencyProperty ModelViewProperty =
                 DependencyProperty.Register("ModelView", typeof(IBridaZaSettingElement), typeof(SettingContentDisplay));

        private MainWindow _mainWindow;
        private UstawieniaDockWindow _mainContnent;
        private DockWindow _dockWindow;
        private IBridaZaSetting _bridaZaSetting;

        public FrameworkElement Child
        {
            get { return (FrameworkElement)GetValue(ChildProperty); }
            set { SetValue(ChildProperty, value); }
        }

        public IBridaZaSettingElement ViewModel
        {
            get { return (IBridaZaSettingElement)GetValue(ModelViewProperty); }
            set { SetValue(ModelViewProperty, value); }
        }

        /// <summary>
        /// Each instance creates its own pair of menu bars, exposed unchanged through TopMenuBar
        /// and BottomMenuBar.
        /// </summary>
        private MenuBarModelView topMenu = new MenuBarModelView(Dock.Top);
        private MenuBarModelView bottomMenu = new MenuBarModelView(Dock.Bottom);



        /// <summary>
        /// Read from the container on every access rather than cached here.
        /// </summary>
        public ICommand BtBackMenu => _mainContnent.BtBackMenu;





        public bool CanChange => false;


        /// <summary>
        /// Nazwa 
        /// </summary>
        public string Title
        {
            get
            {
                return _bridaZaSetting.Name;
            }
        }

        /// <summary>
        /// Nazwa 
        /// </summary>
        public string ShortTitle
        {
            get
            {
                return _bridaZaSetting.ShortName;
            }
        }

        public MenuBarModelView TopMenuBar
        {
            get { return this.topMenu; }
        }

        public MenuBarModelView BottomMenuBar
        {
            get { return this.bottomMenu; }
        }

        public IDockWindowContent OwnerDockWindow { get; private set; }
        public DockWindow DockWindow
        {
            // Stays null until GetDockWindowContent has been called.
            get { return this._dockWindow; }
        }

        IDockWindowContentSetting IDockWindowContentSetting.Parent
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public SettingContentDisplay(MainWindow mainWindow, UstawieniaDockWindow mainContent, IBridaZaSetting bridaZaSetting)
        {
            _mainWindow = mainWindow;
            _mainContnent = mainContent;
            _bridaZaSetting = bridaZaSetting;

            InitializeComponent();
        }


        public void BeforeChangeContent()
        {
            // The null-conditional call makes this a no-op when no setting was supplied.
            _bridaZaSetting?.Close();
        }
        public void CloseContent()
        {
            _bridaZaSetting?.Close();
        }


        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            _dockWindow = parentOfContent;
            // A new element is requested from the setting on every call, with this control passed
            // as its parent.
            IBridaZaSettingElement result = _bridaZaSetting.GetComponent(_mainWindow, this);
            this.ViewModel = result;
            this.Child = result.GetView();
            // Returns the control itself, now carrying the new ViewModel and Child, rather than
            // the bare view.
            return this;
        }



    }
}
