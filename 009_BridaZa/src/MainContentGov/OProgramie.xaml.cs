/*
 * Shows the "about" page: the licence text, links to web pages, and a report of program, database,
 * path and runtime details. The constructor loads Licencja.rtf from the application folder and
 * reveals the active-sessions button only to users in the Administrator role. When the details
 * area loads, a short wait is followed by a background build of the basic report; a menu item
 * rebuilds it in advanced form on the calling thread. The report text lives in DetailsText, whose
 * change notification drives the bound view, and other handlers copy it, open tools or folders, or
 * show the active-sessions window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using DalbeBex.Common;
using DalbeBex.Configuration;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Diagnostic;
using DalbeBex.Webservice;
using BridaZa.Database;
using BridaZa.Database.Common;
using BridaZa.Database.Connection;
using BridaZa.Database.Main;
using BridaZa.Authentication;
using BridaZa.ElementySystemu.KlasaPomocnicze;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.Session;
using BridaZa.MainContentGov.Ustawienia;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using JetBrains.Annotations;
using Application = System.Windows.Application;
using Window = System.Windows.Window;




namespace BridaZa.MainContentGov
{
    /// <summary>
    /// Interaction logic for OProgramie.xaml
    /// </summary>
    public partial class OProgramie : UserControl, INotifyPropertyChanged
    {
        #region properties

        private DockWindow dockWindow;
        public DockWindow DockWindow
        {
            get => dockWindow;
            // Raises PropertyChanged only when the host actually changes.
            private set { if (Equals(DockWindow, value)) return; dockWindow = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DockWindow)));
            }
        }

        private string licenceRtf;
        public string LicenceRtf
        {
            get => licenceRtf;
            // Ordinal comparison: only an exact text change notifies the bound view.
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

        public string Title => "O programie";

        public string ShortTitle => Title;

        #endregion properties

        private readonly MenuBarModelView bottomMenuBar = new MenuBarModelView();

        #region constructors

        public OProgramie()
        {
            try
            {
                // The licence is read as raw RTF text from the application path before
                // InitializeComponent, so the value is already set when bindings are created.
                string fullPath = Path.Combine(UniversalFunctions.GetAppPath(), "Licencja.rtf");
                LicenceRtf = File.ReadAllText(fullPath);
            }
            catch (Exception ex)
            {
                // A missing or unreadable file is logged as critical, and a Polish message takes
                // the place of the licence instead of the constructor throwing.
                LogFile.Report(TraceEventType.Critical, ex);
                LicenceRtf = "Nie można odczytać pliku Licencja.rtf";
            }

            InitializeComponent();

            // The button becomes visible only when the thread principal is a KomPrincipal in the
            // "Administrator" role; for any other or null principal it keeps the visibility set in
            // XAML.
            KomPrincipal komPrincipal = Thread.CurrentPrincipal as KomPrincipal;
            if (komPrincipal != null)
                if (komPrincipal.IsInRole("Administrator"))
                    btShowActiveSessions.Visibility = Visibility.Visible;
        }

        #endregion constructors

        #region methods
        [UsedImplicitly]
        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            DockWindow = parentOfContent;
            return this;
        }

        public void CloseContent()
        {

        }

        public IDockWindowContent OwnerDockWindow => null;

        public bool CanChange => false;

        #endregion methods

        #region event handling methods

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the clicked hyperlink's absolute URI through WebPage instead of navigating
            // inside the control.
            WebPage.OpenPage(e.Uri.AbsoluteUri);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the portal address taken from the global configuration.
            WebPage.OpenPage(GlobalConfig.Current.WebPageBridaZa);
        }

        #endregion event handling methods

        #region details
        /// <summary>
        /// Builds the multi-line report in Polish; advanced adds the attached database name for
        /// LocalDB, configuration file paths and the output of "dotnet --info". A database
        /// connection is held open while the text is built.
        /// </summary>
        private string PrepareDetailsText(bool advanced = false)
        {
            StringBuilder builder = new StringBuilder();

            // GetTotalMemory(true) forces a collection before measuring, and dividing by 1048576
            // turns bytes into whole mebibytes, e.g. 157286400 bytes gives 150.
            long ht = GC.GetTotalMemory(true) / 1048576L;

            IBridaZaConfig konfig = GlobalConfig.Current;
            // With no global configuration the method returns just "Designer" and reads nothing
            // else.
            if (konfig == null)
                return "Designer";
            ConnectionProperties connectionProperties = konfig.ConnectionStringFactory.ConnectionProperties;

            ConfigPaths configPaths = konfig.Paths;
            // Used as the identifier unless a MainWindow is found, in which case it is replaced by
            // the logged-in identity's licence database identifier.
            string licencjaFingerprintDBidentifier = "zaloguj się";
            if (Application.Current != null)
            {
                Func<MainWindow> getMainWin = () =>
                {
                    return Application.Current.Windows.Cast<Window>().FirstOrDefault(x => x is MainWindow) as MainWindow;
                };

                MainWindow konfigWindow;
                // The window list is read on the UI thread: directly if already there, otherwise
                // through the dispatcher, since this method also runs inside Task.Run.
                if (Application.Current.CheckAccess())
                    konfigWindow = getMainWin();
                else
                    konfigWindow = Application.Current.Dispatcher.Invoke(getMainWin);

                if (konfigWindow != null)
                    licencjaFingerprintDBidentifier = ((KomIdentity)(konfigWindow.Session as Session)?.UserAuthenticationViewModel.UserPrincipal.Identity).LicenseStatusH.DBIdentifierForPeople;
            }
            _ = WPFCommonFunctions.GetAssemblyTittle();
            // Pointer size picks the label: 8 bytes gives "64 bity", 4 gives "32 bity", any other
            // size gives "?".
            string runtimeMode = IntPtr.Size == 8 ? "64 bity" : IntPtr.Size == 4 ? "32 bity" : "?";

            string backupCatalog = new DatabaseBackupFacade(konfig.DatabaseFacade).GetBackupPath();

            string engine = konfig.DatabaseFacade.FunctionsWDB.GetEngineVersion(advanced);

            // The connection is disposed when the using block ends, after the return value has
            // been built.
            using (IDatabaseUse databaseUse = konfig.DatabaseFacade.DatabaseUseFactory.Use())
            {
                builder.Append(
                    $"Nazwa programu: {WPFCommonFunctions.GetAssemblyTittle()}" +
                    $"\nWersja: {WPFCommonFunctions.GetAssemblyVersion()}" +
                    $"\nIdentyfikator: {WPFCommonFunctions.GetAssemblyInformationalVersion()}" +
                    $"\n\n" +
                    $"Zajęta pamięć: {ht} MB" +
                    $"\n" +
                    $"\nWersja bazy danych obsługiwana przez aplikację: {DatabaseConstants.APP_REQUIRE_VERSION}" +
                    $"\nBaza danych:" +
                    $"\n    Wersja: {konfig.DatabaseFacade.ComplexFunctions.GetDatabaseVersion()}" +
                    $"\n    Adres serwera: {connectionProperties.Server}" +
                    $"\n");
                // A LocalDB setup reports the database file (and in advanced mode the attached
                // database name); any other setup reports the configured database name.
                if (connectionProperties.LocalDB)
                {
                    if (advanced)
                    {
                        builder.Append($"    Nazwa bazy (attached): {databaseUse.Connection.Database}\n");
                    }
                    builder.Append($"    Plik bazy: {connectionProperties.LocalDBFilename}\n");
                }
                else
                {
                    builder.Append($"    Nazwa bazy: {connectionProperties.DatabaseName}\n");
                }
                builder.Append($"    Identyfikator: {licencjaFingerprintDBidentifier}" +
                        $"\n    Katalog backupu: {backupCatalog}" +
                        $"\n    Silnik bazy danych: {engine}" +
                        $"\n" +
                        $"\nŚcieżki programu:" +
                        $"\n    Katalog programu: {UniversalFunctions.GetAppDirectory()}" +
                        $"\n    Katalog danych: {configPaths.ApplicationDataFolderPath}" +
                        $"\n");
                if (advanced)
                {
                    builder.AppendLine($"    Plik konfiguracji: {configPaths.MachineConfigPath}");
                    // Opening the per-user configuration can throw; any failure just leaves the
                    // user.config line out.
                    try
                    {
                        var userLvlConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
                        builder.AppendLine($"    Plik user.config: {userLvlConfig.FilePath}");
                    }
                    catch { }
                }
                // When the log file has recorded an error, that error text in braces replaces the
                // log path.
                string pliklogow = LogFile.Instance.Error != null ? "{ " + LogFile.Instance.Error + "\n}" : LogFile.Instance.FilePath;
                builder.Append($"    Plik logów: {pliklogow}" +
                               $"\n" +
                               $"\nAdres portalu: {konfig.WebPageBridaZa}" +
                               $"\n" +
                               $"\nWersja systemu operacyjnego: {RuntimeInformation.OSDescription} " +
                               $" {RuntimeInformation.OSArchitecture}" +
                               $"\nRuntime framework: {RuntimeInformation.FrameworkDescription}" +
                               $"\nRuntime mode: {runtimeMode}" +
                               $"\n");
                if (advanced)
                {
                    builder.AppendLine("\n\n##############################################");
                    builder.AppendLine("#  dotnet --info");
                    builder.AppendLine("##############################################");
                    try
                    {
                        // cmd.exe runs "dotnet --info", and both its standard output and error
                        // output are appended; an exception puts its message in the report
                        // instead.
                        UniversalFunctions.RunProcessAndReadOutput($"cmd.exe", $"/C dotnet --info", out string alloutput, out string allerrTest, 852);
                        builder.AppendLine(alloutput);
                        builder.AppendLine(allerrTest);
                    }
                    catch (Exception ex)
                    {
                        builder.AppendLine(ex.Message);
                    }
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Shows "Czekaj..." at once, waits Parameter.DelayTime, then builds the basic report on
        /// the thread pool so the UI stays responsive.
        /// </summary>
        private async void Details_Loaded(object sender, RoutedEventArgs e)
        {
            DetailsText = "Czekaj...";
            await Task.Delay(Parameter.DelayTime);
            // DetailsText is assigned inside the task, so PropertyChanged is raised off the UI
            // thread.
            await Task.Run(() => DetailsText = PrepareDetailsText());
        }

        private void RunMSInfo(object sender, RoutedEventArgs e)
        {
            UniversalFunctions.ExecuteCMD("msinfo32");
        }

        private void RunWinver(object sender, RoutedEventArgs e)
        {
            UniversalFunctions.ExecuteCMD("winver");
        }

        private void MenuItem_Advanced_Click(object sender, RoutedEventArgs e)
        {
            // Runs synchronously on the UI thread, so the view waits for the whole advanced
            // report, including the dotnet process.
            DetailsText = PrepareDetailsText(true);
        }

        private void MenuItem_CopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            // Removing every "\r" before turning "\n" into "\r\n" avoids doubled returns:
            // "a\r\nb\n" becomes "a\r\nb\r\n".
            Clipboard.SetText(DetailsText.Replace("\r", "").Replace("\n", "\r\n"));
        }
        private void OpenLogsDirectory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens Explorer on the folder containing the log file; any failure, such as a
                // missing path, is ignored.
                Process.Start("explorer.exe", Path.GetDirectoryName(LogFile.Instance.FilePath));
            }
            catch { }
        }

        private void ShowActiveSessions_Click(object sender, RoutedEventArgs e)
        {
            // Looks for an already open ActiveSessionsWindow so a second click reuses it instead
            // of opening another.
            Func<Window> f = () => Application.Current.Windows
                          .Cast<Window>().FirstOrDefault(x => x is ActiveSessionsWindow);

            Window w = f();

            if (w == null)
            {
                w = new ActiveSessionsWindow(Window.GetWindow(this));
                w.Show();
            }

            // Show followed by Activate brings an existing but hidden or background window to the
            // front.
            w.Show();
            w.Activate();
        }

        #endregion details

        #region property changed

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Raising with no subscribers does nothing.
            PropertyChanged?.Invoke(this, eventArgs);
        }

        #endregion property changed
    }
}
