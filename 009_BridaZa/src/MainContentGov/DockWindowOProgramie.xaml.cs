/*
 * A settings-panel page showing information about the program, hosted in a dock window and giving
 * the user a way back to the previous settings page. The constructor keeps the owning settings
 * container and puts a single "WRÓĆ" button on the bottom menu bar, bound to a command that asks
 * that container to go back. The host calls GetDockWindowContent to attach the page and reads
 * Parent to find where it sits in the settings hierarchy. Property setters raise PropertyChanged
 * only when the value actually changes.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.MVVM;
using DalbeBex.Content.DockWindows;
using ICommand = System.Windows.Input.ICommand;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using JetBrains.Annotations;
using BridaZa.MainContentGov.Ustawienia;

namespace BridaZa.MainContentGov
{
    /// <summary>
    /// Interaction logic for DockWindowOProgramie.xaml
    /// </summary>
    public partial class DockWindowOProgramie : UserControl, IDockWindowContentSetting, INotifyPropertyChanged
    {
        #region fields

        private MainWindow _mainWindow;

        private UstawieniaDockWindow mainContent;

        /// <summary>
        /// Created once per page and filled in the constructor; the host reads it through
        /// BottomMenuBar, while TopMenuBar returns null.
        /// </summary>
        private readonly MenuBarModelView bottomMenuBar = new MenuBarModelView();

        #endregion fields

        #region properties

        private DockWindow dockWindow;
        public DockWindow DockWindow
        {
            get => dockWindow;
            // Returns early when the new host equals the current one, so bindings are notified
            // only on a real change.
            private set { if (Equals(DockWindow, value)) return; dockWindow = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DockWindow)));
            }
        }

        private string licenceRtf;
        public string LicenceRtf
        {
            get => licenceRtf;
            // The comparison is ordinal, so only an exact text change, including case, raises
            // PropertyChanged.
            private set { if (string.Equals(LicenceRtf, value, StringComparison.Ordinal)) return; licenceRtf = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LicenceRtf)));
            }
        }

        private string shopRulesRtf;
        public string ShopRulesRtf
        {
            get => shopRulesRtf;
            private set { if (string.Equals(ShopRulesRtf, value, StringComparison.Ordinal)) return; shopRulesRtf = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShopRulesRtf)));
            }
        }

        private string detailsText;
        public string DetailsText
        {
            get => detailsText;
            set { if (string.Equals(DetailsText, value, StringComparison.Ordinal)) return; detailsText = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DetailsText)));
            }
        }

        public MenuBarModelView TopMenuBar => null;

        public MenuBarModelView BottomMenuBar => bottomMenuBar;

        public string Title => "O programie";

        public string ShortTitle => Title;

        /// <summary>
        /// Each read builds a new RelayCommand; the constructor reads it once, so the back button
        /// keeps that one instance.
        /// </summary>
        public ICommand BtBackMenu => new RelayCommand(BtBackMenuExecute);

        #endregion properties

        #region constructors

        public DockWindowOProgramie(MainWindow mainWindow, UstawieniaDockWindow mainContent)
        {
            _mainWindow = mainWindow;
            this.mainContent = mainContent;

            bottomMenuBar.AddItem(new ButtonItem()
            {
                Command = BtBackMenu,
                Text = "WRÓĆ"
            },
            MenuPositionEnum.Left);

            InitializeComponent();
        }

        #endregion constructors

        #region methods

        [UsedImplicitly]
        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            // Remembers the hosting dock window and returns the control itself as the content to
            // display.
            DockWindow = parentOfContent;
            return this;
        }

        public void CloseContent()
        {

        }

        public IDockWindowContent OwnerDockWindow => null;

        public bool CanChange => false;

        [UsedImplicitly]
        IDockWindowContentSetting IDockWindowContentSetting.Parent
        {
            get
            {
                // Exposes the settings container passed to the constructor, which is also the
                // object BtBackMenuExecute navigates through.
                return mainContent;
            }
        }

        /// <summary>
        /// Wywoływana na wszystkich oknach, zabezpieczenie na etapie przejścia do innego okna, jeśli aktualna zawartość ma niezapisane zmiany
        /// </summary>
        public void BeforeChangeContent()
        {

        }

        #endregion methods

        #region commands methods

        private void BtBackMenuExecute()
        {
            // Hands navigation back to the owning settings container with the BACK target, so this
            // page never switches content itself.
            this.mainContent.ChangeContent(UstawieniaDockWindow.CONTENT.BACK);
        }
        #endregion commands methods

        #region property changed

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The null-conditional call means raising a change with no subscribers does nothing.
            PropertyChanged?.Invoke(this, eventArgs);
        }

        #endregion property changed

    }
}
