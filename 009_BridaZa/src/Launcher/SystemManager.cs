/*
 * Coordinates the launcher's startup sequence and decides which view model the launcher window
 * shows. The constructor registers the two launcher modules and subscribes to their status events.
 * Start sets up logging and crash handling, then begins initialization on a background task. Every
 * status change is kept off the UI thread and passed to a SystemStatusAction overload, which swaps
 * CurrentViewModel to the module, a sub-view or a message box, or starts the next module. Once the
 * connection module reports running, the login window opens on the dispatcher and the launcher
 * window closes; message box buttons reload, reconfigure, restart or exit the process.
 */
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.Database;
using BridaZa.ElementySystemu.IocContainer;
using BridaZa.Launcher.Crash;
using BridaZa.MainContentGov.Ustawienia.DatabaseSettings;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Features.Configuration;
using BridaZa.Stuff.PrismStuff.EventBases.SystemManager;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Windows;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using BridaZa.Stuff.Components;
using MessageBox = BridaZa.Stuff.Windows.MessageBox;
using MessageBoxButton = BridaZa.Stuff.Windows.MessageBoxButton;

namespace BridaZa.Launcher
{
    public class SystemManager : BindableBase, ISystemManager
    {
        private readonly Stack<IComponentViewModel> viewModels = new();
        /// <summary>
        /// Modules added through RegisterModule, in registration order; GetModule returns the first
        /// entry of the requested type.
        /// </summary>
        private readonly List<IComponentBasic> systemElements = new();
        private IComponentBasic currentViewModel;
        /// <summary>
        /// Starts at the enum default, NoResize, until the first CurrentViewModel assignment
        /// schedules a real value.
        /// </summary>
        private ResizeMode resizeMode;
        private WindowStyle windowStyle = WindowStyle.SingleBorderWindow;
        /// <summary>
        /// UI dispatcher of the launcher; the status handlers use it to tell whether they run on
        /// the UI thread and to send window work back onto it.
        /// </summary>
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// Both style setters are private and are changed only by the dispatched callback in the
        /// CurrentViewModel setter, so bindings see style changes on the UI thread.
        /// </summary>
        public ResizeMode ResizeMode
        {
            get => resizeMode;
            private set
            {
                if (resizeMode == value)
                    return;

                SetProperty(ref resizeMode, value);
            }
        }

        public WindowStyle WindowStyle
        {
            get => windowStyle;
            private set
            {
                if (windowStyle == value)
                    return;

                SetProperty(ref windowStyle, value); 
            }
        }

        public SystemManagerEvent SystemManagerEvent { get; }

        private Window window;
        /// <summary>
        /// Must be set before a module reaches running or a Settings button is pressed, since
        /// ConnectionViewModel_RUNNING closes this window and the settings branch hides it and uses
        /// it as owner.
        /// </summary>
        internal Window Window
        {
            set
            {
                if (Equals(window, value))
                    return;

                window = value;

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Window)));
            }

            get => window;
        }

        public IComponentBasic CurrentViewModel
        {
            get => currentViewModel;
            set
            {
                if (Equals(currentViewModel, value))
                    return;

                if (SetProperty(ref currentViewModel, value))
                {
                    // The style update is queued at Render priority rather than run here, because
                    // this setter is often called from a background task; the callback reads
                    // currentViewModel when it runs, so after two quick assignments both queued
                    // callbacks apply the style of the latest one.
                    dispatcher.BeginInvoke(DispatcherPriority.Render, () =>
                    {
                        // The pattern variable shadows the windowStyle field, while the
                        // assignments below go through the properties; for example
                        // ConnectionViewModel yields WindowStyle.None and ResizeMode.NoResize, and
                        // a view model without IWindowStyle gets a bordered window with a resize
                        // grip.
                        if (currentViewModel is IWindowStyle windowStyle)
                        {
                            WindowStyle = windowStyle.WindowStyle;
                            ResizeMode = windowStyle.ResizeMode;
                        }
                        else
                        {
                            WindowStyle = WindowStyle.SingleBorderWindow;
                            ResizeMode = ResizeMode.CanResizeWithGrip;
                        }
                    });
                }
            }
        }

        public SystemManager(StartupEventArgs startupEventArgs, Dispatcher dispatcher)
        {
            // Registration comes before module creation, so anything the module constructors
            // resolve is already registered.
            ServiceLocatorInitializer.RegisterTypes();
            AnalyseCommandlineArguments(startupEventArgs);

            // Registration order fixes what GetModule finds, and each module's status event is
            // wired here before any module runs.
            RegisterModule(new ViewModels.InitializeViewModel(this));
            RegisterModule(new ViewModels.ConnectionViewModel(this));

            // Assigned only after the modules are registered; the status handlers read this field,
            // so status changes are expected only once the object is fully built.
            this.dispatcher = dispatcher;
        }

        public void Start()
        {
            // The log file is created before the crash handler and before any background work, so
            // the start entry below and later reports have a file to write to.
            DalbeBex.Diagnostic.LogFile.Instance.CreateLogFile(ConfigPaths.GetLogFileDirectory());
            DalbeBex.Diagnostic.LogFile.Report(TraceEventType.Information, 0, "Application Start");

            AppCrashHandler.Init();

            // Initialization runs on a thread-pool task so the UI thread stays free; status
            // changes raised there are handled inline on that same task.
            Task.Run(() =>
            {
                GetModule<ViewModels.InitializeViewModel>().Init();
            });
        }

        private static void AnalyseCommandlineArguments(StartupEventArgs startupEventArgs)
        {
            EnvironmentVM env = EnvironmentVM.EnvironmentInstance;

            // Any argument containing /? or /h prints the usage text to the console and requests
            // application shutdown; the method has no return here, so the remaining arguments are
            // still parsed.
            if (Array.Exists(startupEventArgs.Args, element => element.Contains("/?") || element.Contains("/h")))
            {
                Console.WriteLine("BridaZa ");
                Console.WriteLine("Opis argumentów:");
                Console.WriteLine("  /training           - uruchamia program w trybie treningowym. Program ma ograniczone możliwości.");
                Console.WriteLine("  /config=%ścieżka%   - uruchamia program z konfiguracją zawartą w pliku %ścieżka%.");

                Application.Current.Shutdown();
            }

            // Any argument containing /training turns training mode on both in the environment
            // view model and in the web page layer.
            if (Array.Find(startupEventArgs.Args, x => x.Contains("/training")) is not null)
            {
                env.TrainingRunMode = true;
                DalbeBex.Webservice.WebPage.TrainingRunMode = true;
            }

            // Only the first argument starting with /config= counts; Substring(8) drops that
            // eight-character prefix, so /config=D:\cfg\main.config yields D:\cfg\main.config, and
            // /config= alone yields an empty path.
            string configPathParameter = Array.Find(startupEventArgs.Args, element => element.StartsWith("/config=", StringComparison.Ordinal));
            if (configPathParameter is not null)
            {
                env.PathToConfigurationFile = configPathParameter.Substring(8);
            }

        }

        private void RegisterModule(IComponentBasic module)
        {
            // Subscribing before adding means every listed module already reports to
            // Module_StatusChangedEvent.
            module.StatusChangedEvent += Module_StatusChangedEvent;
            systemElements.Add(module);
        }

        private T GetModule<T>()
        {
            // Casts the first registered module that is a T; First throws
            // InvalidOperationException if none was registered.
            return (T)systemElements.First(x => x is T);
        }

        private void Module_StatusChangedEvent(object? sender, StatusChangedEventArgs e)
        {
            // On the UI thread the handler is moved to a thread-pool task so the module methods it
            // calls do not run on the UI thread; from a background thread it runs inline, so a
            // status change raised inside a module's Init is handled before that status setter
            // returns.
            if (dispatcher.CheckAccess())
            {
                Task.Run(() =>
                {
                    Module_StatusChangedBackgroung(sender, e);
                });
            }
            else
            {
                Module_StatusChangedBackgroung(sender, e);
            }
        }

        private void Module_StatusChangedBackgroung(object? sender, StatusChangedEventArgs e)
        {
            // Anything that fails while a status is handled ends in the crash handler with exit
            // code -1, including an unknown status thrown by SystemStatusAction and an unsupported
            // or null sender.
            try
            {
                if (sender is ViewModels.InitializeViewModel ivm)
                {
                    SystemStatusAction(ivm, e.Status);
                }
                else if (sender is ViewModels.ConnectionViewModel cvm)
                {
                    SystemStatusAction(cvm, e.Status);
                }
                else
                {
                    throw new Exception($"Program nie obsługuje obiektu typu: {sender.GetType()}");
                }
            }

            catch (Exception ex)
            {
                AppCrashHandler.ShowCrashInformationAndExit(ex, "SystemManager.Module_StatusChangedBackgroung(): Exception in task method not handled", -1);
            }
        }

        public void SystemStatusAction(ViewModels.InitializeViewModel ivm, string status)
        {
            switch (status)
            {
                // Showing the module and calling Init or ConfigChecking happens on the current
                // background task.
                case "notInitialize":
                    CurrentViewModel = ivm;
                    ivm.Init();
                    break;

                case "initializing":
                    CurrentViewModel = ivm;
                    ivm.ConfigChecking();
                    break;

                // Several configurations were found, so the module's selection sub-view is shown
                // instead of the module itself.
                case "hasMamyConfig":
                    CurrentViewModel = ivm.ConfigPathsSelect;
                    break;

                // Configuration is ready: the connection module's Init starts here on the same
                // background thread, and its status changes re-enter this class through the
                // handler.
                case "running":
                    GetModule<ViewModels.ConnectionViewModel>().Init();
                    break;

                case "firstRunOfServerVersion":
                    var mboxSNF = new MessageBox("Wersja serwerowa wymaga skonfigurowania połączenia z bazą danych.\nPrzejdź do ustawień i wpisz adres serwera.", "Brak ustawień bazy danych.", MessageBoxButton.Settings | MessageBoxButton.Reload | MessageBoxButton.Exit);
                    mboxSNF.ButtonEvent += MboxSNF_ButtonEvent;
                    CurrentViewModel = mboxSNF;
                    break;

                case "broken_machine_config":
                    // The buttons come from StatusObject, which must hold a boxed
                    // MessageBoxButton, or the cast throws and the crash handler ends the program;
                    // a null description is shown as empty text.
                    var mbox = new MessageBox(ivm.StatusDescription ?? "", "Błąd podczas wczytywania konfiguracji", (MessageBoxButton)ivm.StatusObject!);
                    mbox.ButtonEvent += MboxSNF_ButtonEvent;
                    CurrentViewModel = mbox;
                    break;


                // Intermediate status with nothing to show, so it is ignored.
                case "configChecking":
                    break;



                // Unknown statuses throw, and Module_StatusChangedBackgroung turns that into a
                // crash exit.
                default:
                    throw new Exception("Nieobsługiwany typ " + status);
            }
        }

        public void SystemStatusAction(ViewModels.ConnectionViewModel cvm, string status)
        {
            switch (status)
            {
                // Shown while the module is still at its starting status; Init is called here to
                // begin the checks.
                case ViewModels.ConnectionViewModel.NOT_INITIALIZE:
                    CurrentViewModel = cvm;
                    cvm.Init();
                    break;

                // Trace for a Reload: the replayed running status leads to cvm.Init on a
                // background task, its INITIALIZING status arrives here inline and shows the
                // connection splash, and its final status selects one of the cases below.
                case ViewModels.ConnectionViewModel.INITIALIZING:
                    CurrentViewModel = cvm;
                    break;

                // Each failure status shows a message box with Settings, Reload and Exit, all
                // handled by MboxSNF_ButtonEvent; the text comes from StatusDescription, which
                // Init sets before it sets the status.
                case ViewModels.ConnectionViewModel.SERVER_NOT_FOUND:
                    var mboxSNF = new MessageBox(cvm.StatusDescription ?? "", "Brak połączenia z bazą danych.", MessageBoxButton.Settings | MessageBoxButton.Reload | MessageBoxButton.Exit);
                    mboxSNF.ButtonEvent += MboxSNF_ButtonEvent;
                    CurrentViewModel = mboxSNF;
                    break;

                // Uses fixed text, because Init sets no description for this status.
                case ViewModels.ConnectionViewModel.DATABASE_IN_SINGLE_MODE:
                    var mboxDBIsUpdating = new MessageBox("Najprawdopodobniej przeprowadzana jest aktualizacja bazy danych. Poczekaj chwilkę i przyciśnij Ponów.\n\nJeśli po dłuższej chwili nadal występuje ten sam błąd, przejdź do ustawień i przyciśnij Połącz, program spróbuje naprawić problem.", "Poczekaj, baza danych w trakcie aktualizacji", MessageBoxButton.Settings | MessageBoxButton.Reload | MessageBoxButton.Exit);
                    mboxDBIsUpdating.ButtonEvent += MboxSNF_ButtonEvent;
                    CurrentViewModel = mboxDBIsUpdating;
                    break;

                case ViewModels.ConnectionViewModel.DATABASE_CONNECT_ERROR:
                    var mboxDBError = new MessageBox(cvm.StatusDescription ?? "", "Błąd otwarcia bazy danych.", MessageBoxButton.Settings | MessageBoxButton.Reload | MessageBoxButton.Exit);
                    mboxDBError.ButtonEvent += MboxSNF_ButtonEvent;
                    CurrentViewModel = mboxDBError;
                    break;

                case ViewModels.ConnectionViewModel.RUNNING:
                    // Creating and closing windows must happen on the UI thread, but this method
                    // usually runs on a background task, so the switch to the login window is
                    // queued on the dispatcher.
                    dispatcher.BeginInvoke(new Action(ConnectionViewModel_RUNNING), DispatcherPriority.Normal);
                    break;


                default:
                    throw new Exception("Nieobsługiwany typ " + status);
            }
        }

        private void ConnectionViewModel_RUNNING()
        {
            try
            {
                // The login window is shown before the launcher window closes, keeping one window
                // open throughout the hand-over; exceptions are passed on unchanged.
                ShowDialogWindowAfterInitializing();
                Window.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Calls Show rather than a modal method, so it returns at once and the caller goes on to
        /// close the launcher; an override changes which window follows a successful connection.
        /// </summary>
        protected virtual void ShowDialogWindowAfterInitializing()
        {
            
            var loginWindow = new LoginWindow(new AuthenticationViewModel(new AuthenticationService()));
            loginWindow.UpdateTitleWIthDbVer();
            loginWindow.Show();
        }

        /// <summary>
        /// Shared by every message box this class creates; every branch except Reload and the
        /// unknown-button case ends the process.
        /// </summary>
        private void MboxSNF_ButtonEvent(object? sender, MessageBoxButton e)
        {
            if (e == MessageBoxButton.Reload)
            {
                // Reload replays a running status from the initialization module, so configuration
                // loading is skipped and only the connection checks run again.
                Module_StatusChangedEvent(GetModule<ViewModels.InitializeViewModel>(), new StatusChangedEventArgs(null, "running"));
            }
            else if (e == MessageBoxButton.Settings)
            {
                // The settings dialog is modal and owned by the launcher window, which is hidden
                // meanwhile; afterwards the process exits with 0 in every case, first starting a
                // new instance only when the dialog reports a saved, working connection.
                DatabaseConnectionPropertiesWindow window = new DatabaseConnectionPropertiesWindow(GlobalConfig.Current.Paths, GlobalConfig.Current.ConnectionConfig);
                window.Owner = Window;
                Window.Hide();
                if (window.ShowDialog() == DatabaseConnectionPropertiesWindow.CloseResult.ConnectedAndSaved)
                {
                    App.RunBridaZaAnotherTime();
                }
                Environment.Exit(0);
            }
            else if (e == MessageBoxButton.Exit)
            {
                Environment.Exit(0);
            }
            else if (e == MessageBoxButton.Close)
            {
                // Close exits with the configuration-file error code instead of 0.
                Environment.Exit(SystemExitCode.ConfigurationFileError);
            }
            else if (e == MessageBoxButton.RunAsAdministrator)
            {
                // A new elevated instance is started before this one exits.
                App.RunBridaZaAnotherTime(asAdministrator: true);
                Environment.Exit(0);
            }
            else
                throw new Exception("Nie obsługiwany przycisk.");
        }
    }
}
