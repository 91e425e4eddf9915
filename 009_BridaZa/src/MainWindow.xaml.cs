using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using CommonServiceLocator;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Events;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.Windows;
using DalbeBex.Language;
using BridaZa.Authentication.Controllers;
using BridaZa.Database.Connection;
using BridaZa.Documents;
using BridaZa.Documents.Features.Trees.Metadatas;
using BridaZa.MainContentGov;
using BridaZa.Stuff.General.Documents;
using BridaZa.Database.Main;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.KlasaPomocnicze;
using BridaZa.Launcher.Modules;
using BridaZa.Patients.Controllers;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.Services.Modules.Interfaces;
using BridaZa.Stuff.Services.Modules.EventAggregatorTypes;
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;
using Prism.Events;

namespace BridaZa
{
    /// <summary>
    /// The main window after the login: the signed-in user's session, the database, the dock windows of the
    /// modules (the module manager finds every module definition of the program and hands them this window),
    /// the menus that open the lists, and on closing the save of the open documents and the backup check.
    /// </summary>
    public partial class MainWindow : Window, IBridaZaWindow
    {
        private readonly AuthenticationViewModel _authentication;
        private readonly BridaZaModuleManager _moduleManager;
        private bool isClosing;

        /// <summary>Set by the settings that restart the program, so closing does not ask for a backup.</summary>
        public bool closingWithoutCheckBackup = false;

        public MainWindow(AuthenticationViewModel authentication)
        {
            _authentication = authentication;
            InitializeComponent();
            DockWindowManager = new DockWindowManager(tabsTaskbar, innerWindowPlace, InnerWindowMaximized);
            ConnectionProvider = new DatabaseUse(GlobalConfig.Current.ConnectionStringFactory);
            Session = new Session(authentication);
            _moduleManager = new BridaZaModuleManager(this);
        }

        public ISessionService Session { get; }
        public IUserIdentity UserIdentity => _authentication.UserPrincipal?.Identity;
        public IBridaZaPrincipal UserPrincipal => _authentication.UserPrincipal;
        public IDatabaseFacade DatabaseFacade => GlobalConfig.Current.DatabaseFacade;
        public IDatabaseProvider DatabaseProvider => GlobalConfig.Current.DatabaseFacade;
        public IConnectionProvider ConnectionProvider { get; }
        public ILanguageDict LanguageDictionary => GlobalConfig.Current.LanguageDict;
        public IBridaZaModuleManager ModuleManager => _moduleManager;
        public DockWindowManager DockWindowManager { get; }
        public string ConnectionString_only_for_KDataGrid => GlobalConfig.Current.ConnectionStringFactory.GetConnectionString(ConnectionStringType.Normal);
        public IRequestServiceFactory RequestServiceFactory => GlobalConfig.Current.RequestServiceFactory;
        public IEventAggregator EventAggregator => ServiceLocator.Current.GetInstance<IEventAggregator>();
        public bool IsClosing => isClosing;

        private bool innerWindowMaximized;
        private bool InnerWindowMaximized(bool? valueSet = null)
        {
            if (valueSet.HasValue)
                innerWindowMaximized = valueSet.Value;
            return innerWindowMaximized;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = "BridaZa - " + _authentication.UserFirstSurNameLogin + " (baza danych v" + DatabaseProvider.ComplexFunctions.GetDatabaseVersion() + ")";
            Session.CreateSession();
            _moduleManager.Load();
        }

        #region menu
        private void miPatients_Click(object sender, RoutedEventArgs e)
        {
            OpenDockWindow("PatientsList", () => new DockWindowPatientsController(this, Session, UserIdentity.Settings), "Pacjenci");
        }

        private void miEmployees_Click(object sender, RoutedEventArgs e)
        {
            OpenDockWindow("EmployeesList", () => new DockWindowEmployeeController(this, Session, UserIdentity.Settings), "Pracownicy");
        }

        /// <summary>The list of documents: the Documents module opens (or brings forward) its list window.</summary>
        private void miDocuments_Click(object sender, RoutedEventArgs e)
        {
            EventAggregator.GetEvent<OpenElementEvent>().Publish(new OpenElement(DocumentsModuleDefinitions.LIST_DOCUMENTS, this, 0));
        }

        /// <summary>Adding a study: the chosen type opens as a new study (no patient yet) through the document factory.</summary>
        private void miAddStudy_Click(object sender, RoutedEventArgs e)
        {
            OpenDockWindow("DodajBadanie", () => new DodajBadanieDockWindow(this)
            {
                OnClickOnButtonTypBadania = (dockWindow, badanieType) => DocumentManager(dockWindow).OpenDocument(DocumentOpenMode.New, new PatientDocumentMetadata(badanieType, -1))
            }, "Dodaj badanie");
        }

        /// <summary>The settings hub: its tiles open the settings screens inside the same dock window.</summary>
        private void miSettings_Click(object sender, RoutedEventArgs e)
        {
            OpenDockWindow("Ustawienia", () => new MainContentGov.UstawieniaDockWindow(this), "Ustawienia");
        }

        private bool logoutRequested;

        /// <summary>Signs out: the window closes as on exit and the login window opens for the next user; a dock window that refuses to close keeps the user signed in.</summary>
        private void miLogout_Click(object sender, RoutedEventArgs e)
        {
            logoutRequested = true;
            Close();
            logoutRequested = false;
        }

        /// <summary>Shows the dock window of this name, opening it first when it is not open yet.</summary>
        private void OpenDockWindow(string name, Func<DalbeBex.Content.DockWindows.IDockWindowContent> content, string title)
        {
            DockWindow dockWindow = DockWindowManager.DockWindowList.FirstOrDefault(x => x.Name == name);
            if (dockWindow == null)
            {
                dockWindow = new DockWindow(content(), title, name);
                DockWindowManager.AddDockWindow(dockWindow);
            }
            DockWindowManager.ShowAndActivateDockWindow(dockWindow);
        }
        #endregion

        /// <summary>Saves (or only auto-saves) the documents of every dock window, and closes the window when asked.</summary>
        public void SaveOnAllWindows(bool onlyAutoSave, bool closeWindow)
        {
            foreach (DockWindow dockWindow in DockWindowManager.DockWindowList.ToList())
            {
                if (dockWindow.Content is IDockWindowContentAction action)
                {
                    if (onlyAutoSave)
                        action.AutoSave();
                    else
                        action.Save();
                }
            }
            if (closeWindow)
            {
                closingWithoutCheckBackup = true;
                Close();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            isClosing = true;
            foreach (DockWindow dockWindow in DockWindowManager.DockWindowList.ToList())
            {
                if (!dockWindow.Close(this))
                {
                    isClosing = false;
                    e.Cancel = true;
                    return;
                }
            }
            if (!closingWithoutCheckBackup)
            {
                var backup = new DatabaseBackupFacade(DatabaseFacade);
                if (backup.AskUserIfNeeded() == MessageBoxResult.Yes)
                    backup.Backup(UserIdentity);
            }
            // The login window is shown before this window closes, so the application always has an open window.
            if (logoutRequested)
            {
                var loginWindow = new LoginWindow(new AuthenticationViewModel(new AuthenticationService())) { SignInRememberedUser = false };
                loginWindow.UpdateTitleWIthDbVer();
                Application.Current.MainWindow = loginWindow;
                loginWindow.Show();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            _moduleManager.Unload();
            Session.DeactiveSession();
            ((IDisposable)ConnectionProvider).Dispose();
            _authentication.Logout();
        }

        #region IBridaZaWindow
        public IBadanieDockWindow CreateBadanieDock(IBadanieViewModel model)
        {
            throw new NotSupportedException("Okno badania nie jest dostępne w tej wersji programu.");
        }

        /// <summary>The named actions of the modules (a document's activity history from the list of documents); a name no part answers is an error of the caller.</summary>
        public void ExecuteAction(string need, params object[] parameter)
        {
            if (need == Documents.ViewModels.ListOfDocumentViewModel.OPEN_ACTIVITY && parameter.Length > 0 && parameter[0] is int idDocument)
                OpenDockWindow("DocumentActivity_" + idDocument, () => new DockWindowActivityController(this, idDocument), LanguageDictionary.GetText("BridaZa.Authentication.Bookmark.Title"));
            else
                throw new NotSupportedException("Nieobsługiwana akcja " + need);
        }

        public T Request<T>(string requestType, params object[] parameters) => (T)Request(requestType, parameters);

        public object Request(string requestType, params object[] parameters)
        {
            foreach (var module in _moduleManager.MainModules.OfType<IBridaZaModuleRequest>())
                if (module.TryRequest(requestType, parameters, out object answer))
                    return answer;
            throw new NotSupportedException("Nieobsługiwane żądanie " + requestType);
        }

        public IDocumentFactory DocumentManager(IDockWindowWithInnerWindow dockWindow) => new MainContentGov.Badania.DocumentFactory(this, dockWindow);

        /// <summary>
        /// Opens the study in the mode asked, telling the user when it is open elsewhere in another mode: through the
        /// factory's OpenDocument by id, which sets the id its TaskOpenBadanieAlertWrongMode reads.
        /// </summary>
        public void TaskOpenBadanieAlertWrongMode(int idBadania, DocumentOpenMode openMode = DocumentOpenMode.Preview) =>
            DocumentManager(this).OpenDocument(openMode, idBadania);
        #endregion

        #region IDockWindowWithInnerWindow
        public static readonly DependencyProperty InnerWindowProperty =
            DependencyProperty.Register(nameof(InnerWindow), typeof(IControl), typeof(MainWindow), new PropertyMetadata(null));

        public IControl InnerWindow
        {
            get { return (IControl)GetValue(InnerWindowProperty); }
            set { SetValue(InnerWindowProperty, value); }
        }

        public event EventHandler<EventCloseInnerWindowArgs> CloseInnerWindow;

        public MessageBoxVM ShowMessageBox(string title, string text, MessageBoxButton buttons, EventHandler<MessageBoxResultReturn> eventHandler = null)
        {
            var messageBox = new MessageBoxVM(text, title, buttons) { Parameter = this };
            messageBox.ButtonAction += (sender, e) => InnerWindowClose();
            if (eventHandler != null)
                messageBox.ButtonAction += eventHandler;
            InnerWindow = messageBox;
            return messageBox;
        }

        public void InnerWindowClose()
        {
            var args = new EventCloseInnerWindowArgs(null, false);
            CloseInnerWindow?.Invoke(this, args);
            if (!args.Cancel)
                InnerWindow = null;
        }

        public Window GetWindow() => this;

        public void CloseContent() => Close();
        #endregion
    }
}
