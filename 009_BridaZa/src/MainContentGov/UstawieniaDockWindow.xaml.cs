/*
 * Hosts the settings area inside a dock window. A flat list of ToolModel nodes forms a menu tree
 * whose current node is rendered as a page of grouped buttons; leaf buttons run commands that open
 * settings screens. The constructor builds the built-in nodes and one node per module setting from
 * the main window's module manager, then selects the root. RefreshToolModelsView renders the
 * current node's children, hides entries whose commands cannot execute and adds a back item for
 * non-root nodes. Screen changes go through ChangeContent, which keeps a history stack: null means
 * go back, and this control means return home and clear history.
 */
using DalbeBex;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.MVVM;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.MainContentGov.Badania.Utility.Model;
using BridaZa.MainContentGov.Ustawienia;
using BridaZa.MainContentGov.Ustawienia.DatabaseBackup;
using BridaZa.MainContentGov.Ustawienia.DatabaseSettings;
using BridaZa.MainContentGov.Ustawienia.Dictionaries;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using BridaZa.MainContentGov.Ustawienia.Models;
using BridaZa.MainContentGov.Ustawienia.Settings;
using BridaZa.MainContentGov.Ustawienia.SystemSetting;
using BridaZa.MainContentGov.Ustawienia.UstTherapyProgram;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Modules.Interfaces;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.MainContentGov
{
    public partial class UstawieniaDockWindow : UserControl, IDockWindowContentSetting
    {
        public const string OTHER_WINDOW_OPEN = "Nie będziesz mieć możliwości zapisu zmian w konfiguracji bazy danych, dopóki nie zamkniesz innych okien wewnętrznych aplikacji.";
        public const string CLOSE_OTHER_WINDOW = "W celu zapisu zmian musisz zamknąć pozostałe okna wewnętrzne aplikacji.";
        public const string DATABASE_CONFIG_SAVE = "Program zostanie uruchomiony ponownie, aby dokończyć konfiguracje.";
        /// <summary>
        /// Named screens for ChangeContent(CONTENT, object): NONE does nothing, MAIN shows this
        /// control, and BACK, which has no case in the switch, becomes back navigation.
        /// </summary>
        public enum CONTENT
        {
            NONE,
            MAIN,
            DATABASEOPTIONS,
            DATABASEBACKUP,
            BACK,
            TherapyProgram,
            LICENSE,
            DICTIONARIES,
            BOOKS,
            ABOUT
        }

        /// <summary>
        /// Outside code can read CanBack but cannot set it; this class sets it through the key from
        /// the back stack's size.
        /// </summary>
        protected static readonly DependencyPropertyKey CanBackPropertyKey = DependencyProperty.RegisterReadOnly("CanBack", typeof(bool), typeof(UstawieniaDockWindow), new PropertyMetadata(false));
        /// <summary>
        /// Changing the current node re-renders the button page through ToolModelChanged.
        /// </summary>
        public static readonly DependencyProperty CurrentToolModelProperty = DependencyProperty.Register("CurrentToolModel", typeof(ToolModel), typeof(UstawieniaDockWindow), new PropertyMetadata(null, ToolModelChanged));
        public static readonly DependencyProperty BottomMenuBarProperty = DependencyProperty.Register("BottomMenuBar", typeof(MenuBarModelView), typeof(UstawieniaDockWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty CanBackProperty = CanBackPropertyKey.DependencyProperty;

        private MainWindow _mainWindow;
        /// <summary>
        /// History of the contents replaced by forward navigation; the top entry is the screen that
        /// going back returns to.
        /// </summary>
        private Stack<IDockWindowContent> _backContent;

        /// <summary>
        /// Flat list of menu nodes; each node is given the list and is linked to its parent by Id
        /// through SetParentId, with Id 0 as the root.
        /// </summary>
        private List<ToolModel> ToolModels = new List<ToolModel>();


        bool IDockWindowContentSetting.CanChange => false;

        void IDockWindowContentSetting.BeforeChangeContent() { }
        IDockWindowContentSetting IDockWindowContentSetting.Parent => null;

        public string Title { get => "Ustawienia"; }

        public string ShortTitle { get => Title; }

        /// <summary>
        /// Set when the host dock window requests this content; until then ChangeContent returns
        /// without doing anything.
        /// </summary>
        public DockWindow DockWindow { get; private set; }

        public IDockWindowContent OwnerDockWindow => null;

        public MenuBarModelView TopMenuBar => null;
        public MenuBarModelView BottomMenuBar
        {
            get { return (MenuBarModelView)GetValue(BottomMenuBarProperty); }
            set { SetValue(BottomMenuBarProperty, value); }
        }

        public ToolModel CurrentToolModel
        {
            get { return (ToolModel)GetValue(CurrentToolModelProperty); }
            set { SetValue(CurrentToolModelProperty, value); }
        }

        public IDockWindowContent CurrentContent => DockWindow?.Content;
        public bool CanBack
        {
            get => (bool)GetValue(CanBackPropertyKey.DependencyProperty);
            protected set => SetValue(CanBackPropertyKey, value);
        }
        public ICommand BtBackMenu => new RelayCommand(BtBackMenuExecute);
        public ICommand ShowLicenceCommand { get; private set; }
        public ICommand EditTherapyCommand { get; private set; }
        public ICommand UserListCommand { get; private set; }
        public ICommand AboutCommand { get; private set; }
        public ICommand BooksCommand { get; private set; }
        public ICommand ShowDictionariesCommand { get; private set; }
        public ICommand ShowDatabaseCommand => new DelegateCommand(ShowDatabaseExecute, CanShowDatabaseExecute);
        public ICommand ShowSystemSettingCommand => new RelayCommand(ShowSystemSettingExecute);
        public ICommand ShowUserPermissionsCommand => new DelegateCommand(ShowUserPermissionsExecute);
        public ICommand OpenSettingCommand => new DelegateCommand<object>(ShowSettingExecute);

        public UstawieniaDockWindow(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
            ShowLicenceCommand = new RelayCommand(ShowLicenseCommandExecute);
            ShowDictionariesCommand = new RelayCommand(ShowDictionariesCommandExecute);
            AboutCommand = new DelegateCommand(AboutCommandExecute);
            EditTherapyCommand = new DelegateCommand(EditTherapyExecute, CanEditTherapyExecute);

            BottomMenuBar = new MenuBarModelView();

            ToolModels = new List<ToolModel>();
            // Root node, Id 0. It has no Command and serves as the parent of the top-level
            // entries.
            ToolModels.Add(new ToolModel(0, ToolModels) { Title = "Ustawienia" });

            ToolModels.Add(new ToolModel(2, ToolModels)
            {
                Group = 0,
                Style = "Application.Settings.Button.TherapyPrograms",
                Title = "Karty programów terapii",
                Command = EditTherapyCommand
            }.SetParentId(0));

            ToolModels.Add(new ToolModel(5, ToolModels)
            {
                Group = 1,
                Style = "Application.Settings.Button.License",
                Title = "Licencje",
                Command = ShowLicenceCommand
            }.SetParentId(0));

            // This node has no Command, so its button opens the entries parented to Id 6 as a
            // sub-page instead of running an action.
            ToolModels.Add(new ToolModel(6, ToolModels)
            {
                Group = 2,
                Style = "Application.Settings.Button.ApplicationConfiguration",
                Title = "Konfiguracja aplikacji"
            }.SetParentId(0));

            ToolModels.Add(new ToolModel(7, ToolModels)
            {
                Group = 2,
                Style = "Application.Settings.Button.Information",
                Title = "O programie",
                Command = AboutCommand
            }.SetParentId(0));

            ToolModels.Add(new ToolModel(9, ToolModels)
            {
                Group = 0,
                Style = "Application.Settings.Button.SystemConfiguration",
                Title = "Parametry systemu",
                Command = ShowSystemSettingCommand
            }.SetParentId(6));

            ToolModels.Add(new ToolModel(10, ToolModels)
            {
                Group = 0,
                Style = "Application.Settings.Button.Book",
                Title = "Słowniki",
                Command = ShowDictionariesCommand
            }.SetParentId(6));

            ToolModels.Add(new ToolModel(11, ToolModels)
            {
                Group = 0,
                Style = "Application.Settings.Button.Database.Config",
                Title = "Ustawienia bazy danych",
                Command = ShowDatabaseCommand
            }.SetParentId(6));

            ToolModels.Add(new ToolModel(11, ToolModels)
            {
                Group = 0,
                Style = "Application.Settings.Button.Database.Backup",
                Title = "Kopia zapasowa bazy danych",
                Command = new DelegateCommand(() => ChangeContent(CONTENT.DATABASEBACKUP))
            }.SetParentId(6));

            ToolModels.Add(new ToolModel(14, ToolModels)
            {
                Group = 0,
                Style = "Application.Settings.Button.Users.Permissions",
                Title = "Uprawnienia",
                Command = ShowUserPermissionsCommand
            }.SetParentId(6));

            // Module settings get Ids after the current maximum: with the built-in entries ending
            // at 14, the first module gets 15 and the next 16. They all share OpenSettingCommand,
            // with the setting itself as the parameter.
            foreach (IBridaZaSetting s in _mainWindow.ModuleManager.Settings)
            {
                ToolModels.Add(new ToolModel(ToolModels.Max(x => x.Id) + 1, ToolModels)
                {
                    Group = 0,
                    Style = "Application.Settings.Button.OrganizationalUnit",
                    Title = s.Name,
                    Command = OpenSettingCommand,
                    CommandParameter = s
                }.SetParentId(0));
            }

            // Setting this before InitializeComponent fires ToolModelChanged while stackMain is
            // still null, so the first real render waits for UserControl_Loaded.
            CurrentToolModel = ToolModels.First();
            _backContent = new Stack<IDockWindowContent>();
            CanBack = _backContent.Count > 0;
            InitializeComponent();
        }

        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            DockWindow = parentOfContent;
            return this;
        }

        /// <summary>
        /// Stack enumeration starts at the most recently pushed entry, so the newest history entry
        /// of exactly that type is returned; the content currently shown is not searched.
        /// </summary>
        public IDockWindowContent FindContent(Type typeContent)
        {
            foreach (IDockWindowContent content in _backContent)
            {
                if (content.GetType() == typeContent)
                {
                    return content;
                }
            }
            return null;
        }

        /// <summary>
        /// Worked flow: with this page shown, opening Licences pushes this control and sets CanBack
        /// to true; ChangeContent(null) then pops it back and CanBack becomes false. Passing this
        /// control clears the whole history, and null with an empty stack also lands on this
        /// control.
        /// </summary>
        public void ChangeContent(IDockWindowContent content)
        {
            if (DockWindow == null)
            {
                return;
            }
            (DockWindow?.Content as IDockWindowContentSetting)?.BeforeChangeContent();
            if (content == null)
            {
                if (_backContent.Count > 0)
                {
                    content = _backContent.Pop();
                }
                else
                {

                    content = this;
                }
            }
            else if (content == this)
            {
                _backContent.Clear();
            }
            else
            {
                _backContent.Push(DockWindow.Content);
            }
            // CanBack is recomputed after the stack has changed, so it matches the history behind
            // the new content.
            CanBack = _backContent.Count > 0;
            DockWindow.Content = content;
            // Content that is not an IDockWindowContentSetting keeps the dock window's previous
            // titles.
            if (content is IDockWindowContentSetting dwc)
            {
                DockWindow.SetTitles(dwc.Title, dwc.ShortTitle);
            }
        }

        public void ChangeContent(CONTENT content, object parameter = null)
        {
            if (content == CONTENT.NONE)
            {
                return;
            }
            IDockWindowContentSetting dockWindowContent = null;

            // Cases without a branch, BACK among them, leave dockWindowContent null, which the
            // other ChangeContent overload treats as going back.
            switch (content)
            {
                case CONTENT.MAIN:
                    dockWindowContent = this;
                    break;
                case CONTENT.DATABASEOPTIONS:
                    // The warning only informs the user; the database options screen still opens
                    // after it is dismissed.
                    if (DbOptionsDockWinContent.IsOtherDockWindowOpened(DockWindow))
                    {
                        MessageBox.Show(
                                        OTHER_WINDOW_OPEN,
                                        LanguageDict.GetText("txtSettingTitle"), MessageBoxButton.OK,
                                        MessageBoxImage.Warning
                                       );
                    }
                    dockWindowContent = new DbOptionsDockWinContent(_mainWindow, this);
                    break;
                case CONTENT.DATABASEBACKUP:
                    dockWindowContent = new DatabaseBackupDockWinContent(_mainWindow, this);
                    break;
                case CONTENT.TherapyProgram:
                    // The manager is created first because the therapy editor model takes it in
                    // its constructor; the model is then added to the manager, and the manager
                    // becomes the shown content.
                    UstawieniaModelContentManager ustawieniaManager = new UstawieniaModelContentManager(_mainWindow, this);
                    dockWindowContent = ustawieniaManager;

                    IModel model = new ModelTherapyProgramEditor(ustawieniaManager);
                    ustawieniaManager.AddModel(model);
                    break;
                case CONTENT.LICENSE:
                    dockWindowContent = new DockWindowLicensesController(_mainWindow, this);
                    break;
                case CONTENT.DICTIONARIES:
                    dockWindowContent = new DictionariesDockWinContent(_mainWindow, this);
                    break;
                case CONTENT.ABOUT:
                    dockWindowContent = new DockWindowOProgramie(_mainWindow, this);
                    break;
            }
            ChangeContent(dockWindowContent);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshToolModelsView();
        }

        /// <summary>
        /// Returns early when the XAML controls have not been created yet. Buttons are added group
        /// by group, from 0 up to the highest Group among the current node's children, so group
        /// numbers set the section order.
        /// </summary>
        private void RefreshToolModelsView()
        {
            if (stackMain == null)
            {
                return;
            }
            stackMain.Children.Clear();
            BottomMenuBar.Clear();



            ToolModel currenttt = CurrentToolModel;
            if (currenttt != null && currenttt.Children.Count() > 0)
            {
                DockWindow.SetTitles(currenttt.Title, null);
                int maxGrpup = currenttt.Children.Max(x => x.Group);
                for (int g = 0; g <= maxGrpup; g++)
                {
                    foreach (ToolModel tmc in currenttt.Children.Where(x => x.Group == g))
                    {
                        // A node is shown if it has its own command, or if at least one of its
                        // children can execute. For example, the application configuration node
                        // has no command and appears only while some entry under it is allowed.
                        if (tmc.Command != null || tmc.Children.Count() != 0 && tmc.Children.Any(x => x.Command?.CanExecute(this) == true))
                        {

                            // A command that exists but cannot execute for this control hides the
                            // button completely instead of showing it disabled.
                            if (tmc.Command?.CanExecute(this) == false)
                            {
                                continue;
                            }
                            Button button = new Button
                            {
                                Content = tmc.Title.ToUpper(),
                                Command = tmc.Command,
                                CommandParameter = tmc.CommandParameter,
                                Style = TryFindResource(tmc.Style) as Style
                            };

                            // Nodes without a command become drill-down buttons that make that
                            // node current, which triggers a re-render of the page.
                            if (tmc.Command == null)
                            {
                                button.Command = new DelegateCommand(() => CurrentToolModel = tmc);
                            }

                            stackMain.Children.Add(button);
                        }

                    }

                }

            }

            // A non-root node gets a back item in the bottom bar that moves to its parent node.
            if (CurrentToolModel.Parent != null)
            {
                BottomMenuBar.AddItem(new ButtonItem
                {
                    Command = new DelegateCommand(() => CurrentToolModel = CurrentToolModel.Parent),
                    Text = "WRÓĆ"
                }, MenuPositionEnum.Left);

            }



        }

        /// <summary>
        /// Runs when CurrentToolModel changes, including the assignment in the constructor, and
        /// rebuilds the page for the new node.
        /// </summary>
        private static void ToolModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UstawieniaDockWindow control = (UstawieniaDockWindow)d;
            control.CurrentToolModel = e.NewValue as ToolModel;
            control.RefreshToolModelsView();
        }

        public void CloseContent() { }


        private void BtBackMenuExecute()
        {
            ChangeContent(CONTENT.BACK);
        }

        private void ShowLicenseCommandExecute()
        {
            ChangeContent(CONTENT.LICENSE);
        }
        private void ShowDictionariesCommandExecute()
        {
            ChangeContent(CONTENT.DICTIONARIES);
        }


        private void AboutCommandExecute()
        {
            ChangeContent(CONTENT.ABOUT);
        }

        private void EditTherapyExecute()
        {
            ChangeContent(CONTENT.TherapyProgram);
        }

        private bool CanEditTherapyExecute()
        {
            // The cast expects the thread principal to be a KomPrincipal and throws
            // InvalidCastException for any other type. Access is granted by the therapy-program
            // permission or by the SYSTEM_EDITOR role.
            KomPrincipal gp = (KomPrincipal)System.Threading.Thread.CurrentPrincipal;
            return gp.AllowedTo(Functionalities.SYSMODUL_BADANIA_ZMIENPROGRAM) || gp.IsInRole("SYSTEM_EDITOR");
        }

        private void ShowDatabaseExecute()
        {
            ChangeContent(CONTENT.DATABASEOPTIONS);
        }

        private bool CanShowDatabaseExecute()
        {
            KomPrincipal gp = (KomPrincipal)System.Threading.Thread.CurrentPrincipal;
            // Unlike therapy editing, the SYSTEM_EDITOR role here denies access even when
            // BACK_STAWIENIA is granted.
            return gp.AllowedTo(Functionalities.BACK_STAWIENIA) && !gp.IsInRole("SYSTEM_EDITOR");
        }
        private bool CanShowUserSettingExecute()
        {
            return !((KomPrincipal)System.Threading.Thread.CurrentPrincipal).IsInRole("SYSTEM_EDITOR");
        }

        private void ShowSystemSettingExecute()
        {
            // These screens are created directly and passed to ChangeContent, so they skip the
            // CONTENT switch but get the same history handling.
            DockSystemSetting dockSystemSetting = new DockSystemSetting(_mainWindow, this);
            ChangeContent(dockSystemSetting);
        }

        private void ShowUserPermissionsExecute()
        {
            DockSettingPermission dockInnerWindowUserPermission = new DockSettingPermission(_mainWindow, this);
            ChangeContent(dockInnerWindowUserPermission);
        }

        /// <summary>
        /// Parameters that are not IBridaZaSetting are ignored, and no navigation happens.
        /// </summary>
        private void ShowSettingExecute(object parameter)
        {
            if (parameter is IBridaZaSetting setting)
            {
                // The setting is the CommandParameter attached to the module node built in the
                // constructor.
                SettingContentDisplay settingContent = new SettingContentDisplay(_mainWindow, this, setting);
                ChangeContent(settingContent);
            }
        }
    }
}
