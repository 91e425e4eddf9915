/*
 * A WPF control for editing database connection settings. The user picks either a local database
 * file or a server instance, which can be found by network discovery, then tests the connection or
 * saves. Once a DatabaseOptionsVM becomes the DataContext, the control gives it the test command
 * and shows where the settings are stored. TestConnectionExecute applies the form to a separately
 * loaded MachineConfig and runs a chain of checks that stops at the first failure with a message
 * box. JoinAndSaveInternal validates, asks the host's delegates, optionally checks or creates the
 * database, saves through the view model and then notifies the host. A password placeholder stands
 * in for a password that is already stored until the box gets focus or a save begins.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalbeBex.Common;
using DalbeBex.Controls;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database;
using BridaZa.Database.Functions;
using BridaZa.NDiscoveryServantService;
using BridaZa.Properties.Config;
using Microsoft.Win32;
using Prism.Commands;

namespace BridaZa.MainContentGov.Ustawienia.DatabaseSettings
{
    public partial class DatabaseOptions : UserControl, IServantServisDiscavered
    {   
        /// <summary>
        /// Placeholder put into the password box when a password is already stored, so the box does
        /// not look empty. Later code compares the box content with this exact value to tell an
        /// untouched password from a typed one.
        /// </summary>
        private const string EMPTY_PASSWORD_WATERMARK = "     \t       ";

        /// <summary>
        /// Created on the first search click and stopped and set to null when the drop-down closes
        /// or the control unloads, so the next search builds a new service.
        /// </summary>
        private DiscoveryServantService? DiscoveryServantServis;

        /// <summary>
        /// Model widoku.
        /// </summary>
        public DatabaseOptionsVM ViewModel => (DatabaseOptionsVM)DataContext;

        public DatabaseOptions()
        {  
            InitializeComponent();
        }

        /// <summary>
        /// Moves the test command from the old view model to the new one, so a detached view model
        /// no longer calls into this control.
        /// </summary>
        private void _this_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is DatabaseOptionsVM previous)
            {
                previous.TestConnectionCommand = null;
            }

            if(e.NewValue is DatabaseOptionsVM current)
            {
                current.TestConnectionCommand = new DelegateCommand(TestConnectionExecute);

                // Must run after the new view model is known, because the stored-path text comes
                // from its Paths.
                UpdateMachineAlternativePath(current.Paths);

                // Only a non-empty stored password gets the placeholder. Otherwise the box stays
                // empty.
                if(!string.IsNullOrEmpty(current.GetPassword()))
                {
                    pbHasloRdb.SetPassword(EMPTY_PASSWORD_WATERMARK);
                }
            }
        }

        /// <summary>
        /// The path line is shown only when settings go to a non-default configuration file. In
        /// every other case it is collapsed.
        /// </summary>
        private void UpdateMachineAlternativePath(ConfigPaths configPaths)
        {
            if(configPaths.IsAlternativeConfigurationFile)
            {
                string path = configPaths.MachineConfigPath;
                tblMachinePath.Text = $"Ustawienia zapisywane są w: {path}";
                tblMachinePath.ToolTip = $"Widoczne ustawienia zapisywane są w innym niż domyślny pliku konfiguracyjnym\n\n{path}";
                tblMachinePath.Visibility = Visibility.Visible;
            }
            else
            {
                tblMachinePath.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The null checks guard against the handler running before the named group boxes are
        /// assigned, which can happen while the XAML is still loading. This choice shows the
        /// local-database group and hides the server group.
        /// </summary>
        private void rbPracaJedno_Checked(object sender, RoutedEventArgs e)
        {
            if(gbLocaldb!=null)
                gbLocaldb.Visibility = Visibility.Visible;
            
            if(gbMssqlserver!=null)
                gbMssqlserver.Visibility = Visibility.Collapsed;
        }

        private void rbPracaWielo_Checked(object sender, RoutedEventArgs e)
        {
            if(gbLocaldb!=null)
                gbLocaldb.Visibility = Visibility.Collapsed;

            if(gbMssqlserver!=null)
                gbMssqlserver.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Read fresh on each access. It can return the placeholder itself, which
        /// TestConnectionExecute checks for.
        /// </summary>
        public string PasswordFromField => pbHasloRdb.GetPlainPassword();

        /// <summary>
        /// Host veto checked after field validation. Only an explicit false aborts the save, and a
        /// null delegate lets it continue.
        /// </summary>
        public Func<bool>? CanJoinAndSaveFunc { get; set; }

        public Action? AfterJoinAndSaveAction { get; set; }

        public Action? AfterOnlySaveAction { get; set; }

        /// <summary>
        /// Invoked before the error box when the connection check or database creation in the join
        /// path fails.
        /// </summary>
        public Action? ConnectionFaultAction { get; set; }

        /// <summary>
        /// CheckFileExists and ValidateNames are off, so the user can name a .mdf file that does
        /// not exist yet.
        /// </summary>
        private void btFileBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new()
            {
                ValidateNames = false,
                DefaultExt = ".mdf",
                Filter = "Mdf Files (*.mdf)|*.mdf",
                CheckFileExists = false,
            };

            // Starts in the folder of the current database file after expanding environment
            // variables. If that folder is missing, it falls back to Documents. With an empty text
            // box the dialog keeps its own default folder.
            if (!string.IsNullOrEmpty(tbAttachDbFilenameLDB.Text))
            {
                string directory = Path.GetDirectoryName(Environment.ExpandEnvironmentVariables(ViewModel.GetLocalDBFilename())) ?? string.Empty;
                if (!Directory.Exists(directory))
                {
                    directory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }
                openFileDialog.InitialDirectory = directory;
            }

            if (openFileDialog.ShowDialog() == true)
            {
                tbAttachDbFilenameLDB.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Found servers do not come back from StartSearch. They arrive through
        /// ServantServisDiscavered and are added to the cleared list. The text typed before the
        /// search is restored, so a manual server name is not lost.
        /// </summary>
        private void btSearchInstances_Click(object sender, RoutedEventArgs e)
        {
            string previousText = cbNazwySerwera.Text;
            using (new WaitCursor())
            {
                cbNazwySerwera.Items.Clear();
                cbNazwySerwera.IsEnabled = false;

                cbNazwySerwera.Text = "Oczekiwanie...";

                if(DiscoveryServantServis==null)
                {
                    DiscoveryServantServis = new DiscoveryServantService("App", "app", 1);
                    // Registers this control as the receiver of discovery replies.
                    DiscoveryServantServis.SetRespondeHandler(this);
                }

                DiscoveryServantServis.StartSearch();

                // Opens the drop-down so replies show as they are added. Closing it stops the
                // discovery service.
                cbNazwySerwera.IsDropDownOpen = true;
                FocusManager.SetFocusedElement(cbNazwySerwera.Parent, cbNazwySerwera);

                if (!string.IsNullOrWhiteSpace(previousText))
                {
                    cbNazwySerwera.Text = previousText;
                }
                cbNazwySerwera.IsEnabled = true;
            }
        }

        /// <summary>
        /// Dispatcher.Invoke moves the add onto the UI thread, because the combo box may only be
        /// touched there. Only the endpoint text (address and port) is listed, not the server name,
        /// and no duplicate check is done.
        /// </summary>
        public void ServantServisDiscavered(IPEndPoint serverAddress, string serverName, string serverCodename)
        {
            Dispatcher.Invoke(() =>
            {
                cbNazwySerwera.Items.Add(serverAddress.ToString());
            });
        }

        private void btShowAppDirectory_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("explorer.exe",DalbeBex.Common.UniversalFunctions.GetAppDirectory());
        }

        private void btShowAppDataDirectory_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("explorer.exe", GlobalConfig.Current.Paths.ApplicationDataFolderPath);
        }

        /// <summary>
        /// Resets both local-database fields on the view model to fixed default values.
        /// </summary>
        private void btLocalDBDefault_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ServerLdb = @"(localdb)\v11.0";
            ViewModel.AttachDbFilenameLdb = @"{ProgramData}\bridaza.mdf";
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Stops any running discovery when the control leaves the tree. The null-conditional call
        /// covers the case where no search was started.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DiscoveryServantServis?.Stop("user control unloaded");
            DiscoveryServantServis = null;
        }

        private void cbNazwySerwera_DropDownClosed(object sender, EventArgs e)
        {
            DiscoveryServantServis?.Stop("drop down closed");
            DiscoveryServantServis = null;
        }

        /// <summary>
        /// Sprawdza wypełnienie pól na interfejsie.
        /// </summary>
        public bool ValidateFieldsWithMessages()
        {
            var validationResult = ViewModel.ValidateFieldsFill();
            if (validationResult != null)
            {
                MessageBox.Show(validationResult, LanguageDict.GetText("txtSettingsHead", Array.Empty<string>()), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works on its own MachineConfig loaded from the view model's paths. On the normal path
        /// nothing is written to disk, and the file is saved only in the recovery branch.
        /// </summary>
        public void TestConnectionExecute()
        {            
            string okMessage = "";

            if (!ValidateFieldsWithMessages())
            {
                return;
            }

            var machineConfig = new MachineConfig(ViewModel.Paths);

            try
            {
                // With repair turned off, a damaged file throws here and leads to the regenerate
                // prompt below.
                machineConfig.Load(repareBrokenSections: false);
                ViewModel.SaveTo(machineConfig, PasswordFromField);
                // If the box still holds the placeholder, the user did not change the password.
                // The stored password then overwrites whatever SaveTo wrote from the placeholder.
                if (PasswordFromField == EMPTY_PASSWORD_WATERMARK && !string.IsNullOrEmpty(ViewModel.GetPassword()))
                {
                    machineConfig.ProtectedConfiguration.PasswordRdb = ViewModel.GetPassword();
                }
            }
            catch (Exception ex)
            {
                // On a read failure, No aborts the test. Yes writes an empty configuration,
                // applies the form values again and saves the file before continuing.
                if(MessageBox.Show($"Wystąpił błąd podczas odczytu pliku konfiguracyjnego:\n{machineConfig.Paths.MachineConfigPath}\n\nCzy chcesz teraz zapisać nową zawartość?\n\nError: {ex.Message}", "Pytanie", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                {
                    return;
                }

                try
                {
                    machineConfig.SaveEmptyAndLoad();
                    ViewModel.SaveTo(machineConfig, PasswordFromField);
                    if (PasswordFromField == EMPTY_PASSWORD_WATERMARK && !string.IsNullOrEmpty(ViewModel.GetPassword()))
                    {
                        machineConfig.ProtectedConfiguration.PasswordRdb = ViewModel.GetPassword();
                    }
                    machineConfig.Save();

                }
                catch(Exception ex2)
                {
                    MessageBox.Show($"Wystąpił błąd podczas zapisu pliku konfiguracyjnego:\n{machineConfig.Paths.MachineConfigPath}\n\nSprawdź uprawnienia do pliku.\n\nError: {ex2.Message}", "Błąd", MessageBoxButton.YesNo, MessageBoxImage.Error);
                    return;
                }
            }
            // Caps the timeout for the test so an unreachable server fails fast. For example, a
            // configured 30 becomes 10, and 5 stays 5.
            machineConfig.ConnectionConfiguration.ConnectTimeout = Math.Min(10, machineConfig.ConnectionConfiguration.ConnectTimeout);

            var config = new BridaZaConfig(machineConfig, new BridaZa.Properties.Config.KKConnectionServerFinder(machineConfig.ConnectionConfiguration));

            try
            {
                // A non-null return is an error message, and the remaining checks are skipped.
                string? message = DatabaseOptionsVM.RunFindServer(config.ConnectionServerFinder);
                if (message != null)
                {
                    MessageBox.Show(message, LanguageDict.GetText("txtMBCaptionError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                var checker = new BridaZa.Database.Connection.ConnectionChecker(config.ConnectionStringFactory);
                using (new WaitCursor())
                {
                    // Checks run in this order: server reachable, database exists, multi-user
                    // mode, database connection, permissions, read-write state, version. okMessage
                    // carries the engine version into the later messages.
                    if (!checker.CheckConnectionToServer())
                    {
                        MessageBox.Show(LanguageDict.GetText("txtDBCantConnectToServer", checker.ErrorMessage), LanguageDict.GetText("txtMBCaptionError"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    string engineVersion = config.DatabaseFacade.FunctionsWDB.GetEngineVersion(considerHotfixVersion: false);
                    okMessage = "Połączono z instancją serwera bazy danych.\n" + engineVersion;

                    if (!config.DatabaseFacade.FunctionsWDB.DBExist())
                    {
                        MessageBox.Show($"{okMessage}\n\nBaza danych nie istnieje.\n\nZaznacz opcję \"Stwórz nową bazę jeżeli nie istnieje.\" i przyciśnij Połącz.", "Brak bazy", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }

                    if (config.DatabaseFacade.FunctionsWDB.IsMultiUserMode() == false)
                    {
                        MessageBox.Show("Baza danych jest obecnie w trybie jednego połączenia (SINGLE_USER).\n\nByć może na innym stanowisku przeprowadzana jest aktualizacja bazy danych, lub operacja aktualizacji została nieoczekiwanie przerwana.\n\nNastąpi teraz próba przywrócenia trybu domyślnego (MULTI_USER).", "Uwaga", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                        // Empties the connection pools before changing the access mode, so idle
                        // pooled connections from the earlier checks are released first.
                        System.Data.SqlClient.SqlConnection.ClearAllPools();

                        try
                        {
                            // The connection from Use() is disposed when this block ends, after
                            // the mode change.
                            using var connection = config.DatabaseFacade.DatabaseUseFactory.Use().Advanced;
                            DatabaseRawFunctions.SetUserAccessMode(connection.Connection, DatabaseRawFunctions.UserAccessMode.MULTI_USER);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show($"Próba przywrócenia trybu domyślnego nie powiodła się.\n\nError: {ex.Message}", "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }

                    if (!checker.CheckConnectionToDatabase())
                    {
                        MessageBox.Show($"{okMessage}\n\nWystąpił błąd przy próbie połączenia z bazą danych.\n\n{checker.ErrorMessage}", "Błąd połączenia", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    if (!config.DatabaseFacade.ComplexFunctions.HasUserPermissions())
                    {
                        var serverLogin = config.DatabaseFacade.ComplexFunctions.GetCurrentServerLogin();
                        MessageBox.Show($"Użytkownik bazy danych '{serverLogin}' nie posiada odpowiednich praw do odczytu i zapisu w bazie.\n\nNadaj odpowiednie role użytkownikowi (np. db_owner).", "Błąd uprawnień", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    if (config.DatabaseFacade.ComplexFunctions.IsDatabaseReadOnly())
                    {
                        MessageBox.Show("Baza danych jest w trybie do odczytu.\n\n(jest READ_ONLY a powinno być READ_WRITE)", "Błąd bazy", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    var updateChecker = new BridaZa.Database.Update.UpdateChecker(config.DatabaseFacade.ComplexFunctions);
                    // Fails only when the database needs a reaction and cannot be updated. A
                    // database with an update that can be applied still passes.
                    if (updateChecker.NeedReaction() && (!updateChecker.CanUpdate()))
                    {
                        MessageBox.Show($"{okMessage}\n\nNieprawidłowa baza lub nieprawidłowa wersja bazy ({updateChecker.CanUpdateQuestion()})", "Nieprawidłowa baza", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.Report(TraceEventType.Error, ex);
                MessageBox.Show($"Komunikacja z bazą danych zakończona niepowodzeniem.\n\nError: {ex.Message}", "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            finally
            {
                // Also runs after the early returns inside try, so every test path ends with the
                // pools cleared.
                System.Data.SqlClient.SqlConnection.ClearAllPools();
            }

            // Reached only when every check passed.
            MessageBox.Show($"{okMessage}\n\nPołączono z bazą danych.", "Powodzenie", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Zapisuje dane do komputerowej bazy pomijając testowanie połączenia.
        /// </summary>
        public void OnlySaveExecute()
        {
            JoinAndSaveInternal(onlySave: true);
        }

        public void JoinAndSaveExecute()
        {
            JoinAndSaveInternal(onlySave: false);            
        }

        /// <summary>
        /// The placeholder is cleared first, so it is never handed on as a password value.
        /// </summary>
        private void JoinAndSaveInternal(bool onlySave)
        {
            ClearPasswordBoxIfEmptyWatermark();
            if (!ValidateFieldsWithMessages())
            {
                return;
            }

            if(CanJoinAndSaveFunc?.Invoke() == false)
            {
                return;
            }

            // A non-null result is an error message, and nothing is saved.
            string? message = ViewModel.LoadOrRegenerateMachineConfigBeforeSave();
            if (message != null)
            {
                MessageBox.Show(message, LanguageDict.GetText("txtMBCaptionError"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (onlySave)
            {
                // The save-only path skips every connection check and goes straight to saving.
                ViewModel.SaveDataToMC(PasswordFromField);
            }
            else
            {
                var config = ViewModel.SaveDataToMCAndPrepareConfig(PasswordFromField);               

                string mdfPath = Environment.ExpandEnvironmentVariables(config.GetLocalDBFilename());
                // Applies only to the local database. If the file is missing, Yes ticks the create
                // option so the following check creates the database, and any other answer aborts.
                if (ViewModel.LocalDB && !File.Exists(mdfPath))
                {
                    if (MessageBox.Show("Plik bazy nie istnieje.\n(" + mdfPath + ")\n\nCzy chcesz go utworzyć?", "Konfiguracja", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    cbCreateNewIfNotExist.IsChecked = true;
                }

                // ShowMessageAction is passed so the view model can show its own message boxes
                // while checking or creating. A non-null return is the error text.
                string? messageError = DatabaseOptionsVM.CheckConnection_CreateDBIfNeeded(config, cbCreateNewIfNotExist.IsChecked.Value, ShowMessageAction);
                if (messageError != null)
                {
                    ConnectionFaultAction?.Invoke();
                    MessageBox.Show(messageError, LanguageDict.GetText("txtMBCaptionError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            // In the join path the configuration is written only after the checks succeed. In the
            // save-only path it is written straight away.
            string? message3 = ViewModel.SaveMachineConfig();
            if (message3 != null)
            {
                MessageBox.Show(message3, LanguageDict.GetText("txtMBCaptionError"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Exactly one after-action runs, and only on success: the save-only hook or the join
            // hook.
            if (onlySave)
            {
                AfterOnlySaveAction?.Invoke();
                return;
            }
            
            AfterJoinAndSaveAction?.Invoke();
        }

        /// <summary>
        /// Wraps MessageBox.Show in the delegate shape that CheckConnection_CreateDBIfNeeded takes.
        /// </summary>
        private MessageBoxResult ShowMessageAction(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon);
        }

        /// <summary>
        /// Metoda rozwiązuje dziwną sytuację, gdy pierwszy raz hasło w PPL jest wypełnione.
        /// Wtedy sztucznie PasswordBoxem jest wypełniane polem EMPTY_PASSWORD_WATERMARK, aby widoczna była jakaś wskazówka - "        ".
        /// Następne to wyczyszczenie tego pola przy GotFocus.
        /// </summary>
        private void ClearPasswordBoxIfEmptyWatermark()
        {
            if(pbHasloRdb.GetPlainPassword() == EMPTY_PASSWORD_WATERMARK)
            {
                pbHasloRdb.SetPassword("");
            }
        }

        /// <summary>
        /// Clears the placeholder on focus, so the user types into an empty box instead of
        /// appending to it.
        /// </summary>
        private void pbHasloRdb_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearPasswordBoxIfEmptyWatermark();
        }
    }
}
