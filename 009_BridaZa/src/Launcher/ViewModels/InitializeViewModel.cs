/*
 * Drives the splash screen's startup sequence and publishes its progress through Status,
 * StatusDescription and StatusObject. Init marks the start. ConfigChecking then resolves which
 * configuration file to use, checks the runtime, language and versions, and loads the machine
 * configuration into GlobalConfig. It finishes by subscribing to Windows power and session events
 * and setting Status to RUNNING. The sequence can stop early with a status that signals what is
 * needed: a choice among several configurations, a broken machine configuration, or an empty
 * server connection. When the configuration selector raises its status event, Status goes back to
 * INITIALIZING.
 */
using DalbeBex;
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang;
using TextDict = DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Version;
using BridaZa.Database;
using BridaZa.Documents.Studies.StudyKOZE;
using BridaZa.Documents.Studies.StudyKOJR;
using BridaZa.Stuff;
using BridaZa.Stuff.Components;
using BridaZa.Stuff.Features.Configuration;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Configs;
using BridaZa.Stuff.Windows;
using BridaZa.Properties.Config;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Application = System.Windows.Application;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using Form = System.Windows.Forms.Form;
using System.IO.Compression;
using Formatting = Newtonsoft.Json.Formatting;
using System.IO.Pipes;
using Newtonsoft.Json;
using DalbeBex.Content;
using System.Xml.Serialization;
using Prism.Commands;
using System.Windows.Documents;

namespace BridaZa.Launcher.ViewModels
{
    public class InitializeViewModel : Prism.Mvvm.BindableBase, IComponentViewModel, IComponentSplashViewModel, IWindowStyle
    {
        /// <summary>
        /// Raised only when Status actually changes, carrying the old and new values.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChangedEvent;

        public System.Windows.WindowStyle WindowStyle => System.Windows.WindowStyle.None;

        public System.Windows.ResizeMode ResizeMode => System.Windows.ResizeMode.NoResize;

        /// <summary>
        /// NOT_INITIALIZE is the start value. HAS_MANY_CONFIG, BROKEN_MACHINE_CONFIG and
        /// FIRST_RUN_OF_SERVER_VERSION mark early exits from ConfigChecking, and RUNNING marks its
        /// normal end.
        /// </summary>
        public const string NOT_INITIALIZE = "notInitialize";
        public const string INITIALIZING = "initializing";
        public const string CONFIG_CHECKING = "configChecking";
        public const string HAS_MANY_CONFIG = "hasMamyConfig";
        public const string RUNNING = "running";
        public const string FIRST_RUN_OF_SERVER_VERSION = "firstRunOfServerVersion";
        public const string BROKEN_MACHINE_CONFIG = "broken_machine_config";
        private string status = NOT_INITIALIZE;
        public string Status
        {
            get => status;
            set
            {
                // The old value is captured before SetProperty overwrites the field so the event
                // gets both; repeated assignments of the same value raise nothing.
                if (string.Equals(status, value)) return;
                var old = status;
                if (SetProperty(ref status, value, nameof(Status)))
                    StatusChangedEvent?.Invoke(this, new StatusChangedEventArgs(old, value));
            }
        }

        /// <summary>
        /// After a load failure, holds the button to offer, Close or RunAsAdministrator.
        /// </summary>
        private object statusObject;
        public object StatusObject 
        {
            get => statusObject;
            set
            {
                if (object.Equals(statusObject, value)) return;
                statusObject = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(StatusObject)));
            }
        }
        /// <summary>
        /// Set by PreparePathConfiguration and read by LoadConfiguration, so path resolution must
        /// succeed first.
        /// </summary>
        ConfigPaths configPaths;
        /// <summary>
        /// Created on the first run without an explicit configuration file and kept across reruns,
        /// so a later run reads the same selector's SelectedValue; cleared once ConfigChecking
        /// reaches the end.
        /// </summary>
        private ConfigurationPath configPathsSelect;
        public ConfigurationPath ConfigPathsSelect 
        {
            get => configPathsSelect;
            private set
            {
                if (object.Equals(configPathsSelect, value)) return;
                SetProperty(ref configPathsSelect, value, nameof(ConfigPathsSelect));
            }
        }

        private string statusDescription;

        public string StatusDescription
        {
            get { return statusDescription; }
            private set
            {
                if (string.Equals(statusDescription, value)) return;
                SetProperty(ref statusDescription, value, nameof(StatusDescription));
            }
        }

        readonly ISystemManager systemManager;
        public InitializeViewModel(ISystemManager sm) 
        {
            systemManager = sm;
        }

        public void Init()
        {
            StatusDescription = "Inicjalizacja.";
            Status = INITIALIZING;
        }

        /// <summary>
        /// Each step feeds the next: path resolution fills configPaths and the environment's
        /// ConfigPath, the first-run check reads that path, and LoadConfiguration sets
        /// GlobalConfig.Current, which the server check reads. When path resolution returns false,
        /// this method stops without changing Status further.
        /// </summary>
        public void ConfigChecking()
        {
            Status = CONFIG_CHECKING;
            StatusDescription = "Sprawdzanie konfiguracji.";
            if (PreparePathConfiguration() == false) return;
            StatusDescription = "Przygotowanie środowiska.";
            PrepareEnviroment();
            // Checked before loading, because a zero-length machine config file marks a
            // server-version first run.
            bool firstRun = CheckIfFirstRunOfServerConfiguration(Stuff.Features.Configuration.EnvironmentVM.EnvironmentInstance);
            StatusDescription = "Wczytywanie konfiguracji.";
            if (LoadConfiguration(firstRun) == false)
            {
                Status = BROKEN_MACHINE_CONFIG;
                return;
            }
            // Reached only when loading succeeded; a non-local connection with no server name
            // still has to be configured.
            if (CheckIfEmptyConfigurationForServer(GlobalConfig.Current.ConnectionConfig))
            {
                Status = FIRST_RUN_OF_SERVER_VERSION;
                return;
            }
            StatusDescription = "Przetwarzanie konfiguracji.";
            ConfigurationProcessing();
            KDocument.FooterText = $"Wygenerowano przy pomocy programu {WPFCommonFunctions.GetAssemblyProduct()} {WPFCommonFunctions.GetAssemblyVersion()} dnia {DateTime.Now.ToString("dd.MM.yyyy HH:mm")}";
            // Unsubscribes so a later change in the selector no longer resets Status once startup
            // has finished.
            if (ConfigPathsSelect != null) 
            {
                ConfigPathsSelect.StatusChangedEvent -= Configuration_StatusChangedEvent;
                ConfigPathsSelect = null;
            }
            Status = RUNNING;
        }

        private void Configuration_StatusChangedEvent(object sender, StatusChangedEventArgs e)
        {
            Status = INITIALIZING;
        }

        internal void PrepareEnviroment() 
        {
            PrepareLogFile();
            Language.SetLanguage("BridaZa");
            DalbeBexVersion.Check(DalbeBexVersionMode.CheckExit);
            AuthenticationVersion.Check(AuthenticationVersionMode.Info);
        }



        private void PrepareLogFile() 
        {
            // Minimum runtime. CompareTo greater than zero means the running version is lower,
            // e.g. 6.0.2 against 6.0.3, which shows the message and exits with BadFramework.
            Version versionNetCore = new Version(6, 0, 3);

            LogFile.Report(TraceEventType.Information, 0, $".NET Core installed version: {Environment.Version}");

            if (versionNetCore.CompareTo(Environment.Version) > 0)
            {
                MessageBoxShowOwner($"Program BridaZa wymaga do uruchomienia środowiska .NET Core przynajmniej w wersji {versionNetCore}", "BridaZa", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                Environment.Exit(SystemExitCode.BadFramework);
            }
        }

        internal bool PreparePathConfiguration()
        {
            var env = Stuff.Features.Configuration.EnvironmentVM.EnvironmentInstance;
            if (!string.IsNullOrWhiteSpace(env.PathToConfigurationFile))
            {
                var file = env.PathToConfigurationFile;
                // A bare file name such as machine.config is looked up in the application data
                // folder; a path with a folder is used as given.
                if (string.IsNullOrEmpty(Path.GetDirectoryName(file)))
                    file = Path.Combine(new ConfigPaths().ApplicationDataFolderPath, file);
                if(File.Exists(file) == false)
                {
                    LogFile.Report(TraceEventType.Error, new Exception("Ścieżka pliku konfiguracyjnego nie została odnaleziona: " + file));
                    MessageBoxShowOwner(TextDict.LanguageDict.GetText("txtMBMachineConfingDoesntExists", file), null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    Environment.Exit(SystemExitCode.ConfigurationFileError);
                    return false;
                }
                LogFile.Report(TraceEventType.Information, 0, "Ścieżka pliku konfiguracyjnego: " + file);
                configPaths = new ConfigPaths(file);
            }
            else
            {
                // The selector is created once; later runs reuse it along with any value the user
                // selected.
                if (ConfigPathsSelect == null)
                {
                    ConfigPathsSelect = new ConfigurationPath(systemManager);
                    ConfigPathsSelect.Init();
                }
                // With one configuration or none, the default ConfigPaths is used; with more, a
                // selection is required.
                if (ConfigPathsSelect.Configurations.Count > 1)
                {
                    // No selection yet: subscribe, switch to HAS_MANY_CONFIG and return false so
                    // ConfigChecking stops here.
                    if (string.IsNullOrWhiteSpace(configPathsSelect.SelectedValue))
                    {
                        ConfigPathsSelect.StatusChangedEvent += Configuration_StatusChangedEvent;
                        Status = HAS_MANY_CONFIG;
                        ConfigPathsSelect.LoadSelected();
                        return false;
                    }
                    configPaths = new ConfigPaths(configPathsSelect.SelectedValue);
                }
                else configPaths = new ConfigPaths();
                if (configPaths == null) 
                    configPaths = new ConfigPaths();
            }
            // The shared environment now points at the resolved paths;
            // CheckIfFirstRunOfServerConfiguration reads MachineConfigPath from here.
            Stuff.Features.Configuration.EnvironmentVM.EnvironmentInstance.ConfigPath = configPaths;
            return true;
        }

        internal static bool CheckIfFirstRunOfServerConfiguration(EnvironmentVM environmentVM)
        {
            // True only for an existing empty file; a missing file or one with content is not a
            // first run.
            FileInfo fi = new FileInfo(environmentVM.ConfigPath.MachineConfigPath);
            if (fi.Exists && fi.Length <= 0)
                return true;
            return false;
        }

        internal static bool CheckIfEmptyConfigurationForServer(IConnectionConfigElement icce)
        {
            // Example: LocalDB false with an empty ServerRdb gives true; LocalDB true gives false
            // whatever ServerRdb holds.
            if (icce.LocalDB == false && string.IsNullOrEmpty(icce.ServerRdb))
                return true;
            return false;
        }

        internal bool LoadConfiguration(bool serverFirstRun = false)
        {
            var machineConfig = new BridaZa.Properties.Config.MachineConfig(configPaths);
            try
            {
                machineConfig.Load(false);
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                
                // Close is the default button; only the admin-rights case switches to
                // RunAsAdministrator. The message text depends on the exception type.
                StatusObject = MessageBoxButton.Close;
                if (ex is AdminRightsRequireException)
                {
                    StatusDescription = TextDict.LanguageDict.GetText("txtMBMachineConfingAdminRights", ex.Message);
                    StatusObject = MessageBoxButton.RunAsAdministrator;
                }
                else if (ex is System.Configuration.ConfigurationErrorsException || ex is MachineConfigException)
                {
                    StatusDescription = TextDict.LanguageDict.GetText("txtMBMachineConfingBadContent", ex.Message);
                }
                else
                {
                    StatusDescription = TextDict.LanguageDict.GetText("txtMBMachineConfingLoadError", ex.Message);
                }

                // Even after a failure GlobalConfig receives the machine config, but with no
                // server finder.
                GlobalConfig.SetCurrentConfig(new BridaZaConfig(machineConfig, null));
                
                return false;
            }

            // On a first server run LocalDB is forced off before the config is published and
            // saved, so the later empty-server check sees a non-local connection and yields
            // FIRST_RUN_OF_SERVER_VERSION when no server name is set.
            if (serverFirstRun)
                machineConfig.ConnectionConfiguration.LocalDB = false;

            GlobalConfig.SetCurrentConfig(new BridaZaConfig(machineConfig, new KKConnectionServerFinder(machineConfig.ConnectionConfiguration)));
            if (serverFirstRun)
            {
                try 
                {
                    machineConfig.Save();
                }
                catch(Exception e)
                {
                    // A save failure returns false, so ConfigChecking sets BROKEN_MACHINE_CONFIG;
                    // GlobalConfig keeps the config set above.
                    StatusDescription = "Błąd zapisu konfiguracji.\n\nError: " + e.Message;
                    StatusObject = MessageBoxButton.Close;
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Runs on the UI thread and uses a new Window as owner when there is no main window yet; a
        /// null caption becomes the localized error caption.
        /// </summary>
        private static void MessageBoxShowOwner(string message, string caption = null, System.Windows.MessageBoxButton button = System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage image = System.Windows.MessageBoxImage.Error) 
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                return System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow ?? new System.Windows.Window(), message, caption ?? TextDict.LanguageDict.GetText("txtMBCaptionError"), button, image);
            });
        }

        /// <summary>
        /// Hooks Windows events so that open main windows save their work when the session locks,
        /// ends or disconnects, or the machine suspends.
        /// </summary>
        public void ConfigurationProcessing()
        {
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;
            SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
        }
        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            // Locks and disconnects only auto-save and leave windows open; other reasons, such as
            // unlock, are ignored.
            if (e.Reason == SessionSwitchReason.SessionLock || e.Reason == SessionSwitchReason.ConsoleDisconnect ||
                    e.Reason == SessionSwitchReason.RemoteDisconnect)
            {
                WindowsSaveAndClose(true, false);
            }
        }

        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            // Session ending is the only case that also closes the windows.
            WindowsSaveAndClose(false, true);
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                WindowsSaveAndClose(true, false);
            }
        }

        /// <summary>
        /// The window list is read inside Dispatcher.Invoke on the UI thread, whichever thread
        /// raised the event; each open MainWindow receives the same two flags.
        /// </summary>
        private static void WindowsSaveAndClose(bool onlyAutoSave, bool closeWindow) 
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                List<MainWindow> mmws = System.Windows.Application.Current.Windows.Cast<System.Windows.Window>().Where(w => w is
                                                MainWindow).Cast<MainWindow>().ToList();
                foreach (var widnow in mmws)
                {
                    widnow.SaveOnAllWindows(onlyAutoSave, closeWindow);
                }
            }));
        }
    }
}
