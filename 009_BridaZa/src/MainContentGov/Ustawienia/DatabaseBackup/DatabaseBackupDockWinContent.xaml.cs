/*
 * Code-behind for a settings panel that shows database backup status and lets the user run a
 * backup, restore one, and edit backup options stored in the database's options table. The
 * constructor reads the saved path, reminder days, reminder flag and machine name, and keeps
 * copies in private fields that act as the last saved values. Each save method checks permissions,
 * writes its option with an update-or-insert pattern, and refreshes its field only after a
 * successful write. Abort and leaving the options tab copy those fields back into the controls.
 * Visibility of controls depends on admin rights, the local-database mode and training-run mode.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Common;
using BridaZa.Database.Main;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.Session;
using BridaZa.MainContentGov.Ustawienia.DatabaseSettings;
using BridaZa.Properties.Config;
using BridaZa.Authentication;
using BridaZa.ElementySystemu.KlasaPomocnicze;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Features.Configuration;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using System.Data.SqlClient;

namespace BridaZa.MainContentGov.Ustawienia.DatabaseBackup
{
    /// <summary>
    /// Interaction logic for DatabaseBackupDockWinContent.xaml
    /// </summary>
    public partial class DatabaseBackupDockWinContent : UserControl, IDockWindowContentSetting
    {
        /// <summary>
        /// Backing store for LocalDB, with a default of true until the constructor reads the real
        /// mode from the connection properties.
        /// </summary>
        public static readonly DependencyProperty LocalDBProperty =
            DependencyProperty.Register(
                "LocalDB",
                typeof(bool),
                typeof(DatabaseBackupDockWinContent),
                new PropertyMetadata(true));

        private UstawieniaDockWindow _mainContent;
        private MainWindow _mainWindow;

        /// <summary>
        /// The last saved or loaded backup path; SavePath and btAbort_Click restore the text boxes
        /// from it.
        /// </summary>
        private string _path;
        /// <summary>
        /// Label text built by setLabelLastArchiving, holding either the latest log time with the
        /// UTC suffix or the localized "never" text.
        /// </summary>
        private string _lastArchiving;
        /// <summary>
        /// The last saved reminder-day count, kept as text so it can be copied straight back into
        /// tbBackupReminderDays.
        /// </summary>
        private string _backupReminderDays;
        /// <summary>
        /// The last saved reminder flag, used to reset the check box on abort or on a failed save.
        /// </summary>
        private bool _backupReminder;

        public DockWindow DockWindow { get; private set; }

        public bool LocalDB
        {
            get { return (bool)(base.GetValue(LocalDBProperty)); }
            set { base.SetValue(LocalDBProperty, value); }
        }

        public string Title => "Kopia zapasowa bazy danych";
        public string ShortTitle => "Kopia zapasowa";

        bool IDockWindowContentSetting.CanChange
        {
            // Reports the content as changeable only while the backup options tab is the selected
            // tab.
            get { return (tcBackup.SelectedItem == this.tiBackupOptions); }
        }
        void IDockWindowContentSetting.BeforeChangeContent() { }
        IDockWindowContentSetting IDockWindowContentSetting.Parent
        { get { return _mainContent; } }

        public IBridaZaConfig KKConfig { get; }

        public DatabaseBackupDockWinContent(MainWindow mainWindow, UstawieniaDockWindow mainContent)
        {
            _mainContent = mainContent;
            _mainWindow = mainWindow;
            KKConfig = GlobalConfig.Current;

            // Set before InitializeComponent so the mode is already in place when the XAML is
            // loaded.
            LocalDB = KKConfig.DatabaseFacade.ConnectionProperties.LocalDB;

            InitializeComponent();
            try
            {
                // Every read sits in one try block, so an exception stops the remaining reads. Any
                // field not yet filled keeps its default, and an error box is shown.
                var databaseBackupFacade = new DatabaseBackupFacade(mainWindow.DatabaseFacade);
                // One value fills the label, the editable text box and the saved-path field, so
                // all three start out equal.
                tblPath.Text = tbPath.Text = _path = databaseBackupFacade.GetBackupPath();
                tbBackupReminderDays.Text =
                    _backupReminderDays = databaseBackupFacade.GetBackupReminderDays().ToString();
                cbBackupReminder.IsChecked = (_backupReminder = databaseBackupFacade.GetBackupReminder());
                tblMachineName.Text = KKConfig.DatabaseFacade.ComplexFunctions.GetMachineName();
                setLabelLastArchiving();
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                MessageBox.Show(LanguageDict.GetText("txtArchMsgDBErrCont", ex.Message),
                    LanguageDict.GetText("txtArchMsgDBErrHead"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // An empty machine name, including one left empty by a failed read above, hides the
            // whole machine-name row.
            if (string.IsNullOrEmpty(tblMachineName.Text))
            {
                gMachineName.Visibility = Visibility.Collapsed;
            }

            // Users without backup rights lose the options tab, the restore button and its info
            // text. They can still run a backup, which then goes to the default location (see
            // btDBBackup_Click).
            if (!HasAdminPermission())
            {
                tiBackupOptions.Visibility = Visibility.Hidden;
                btDBRestore.Visibility = Visibility.Collapsed;
                tblInfoRDB_2.Visibility = Visibility.Collapsed;
            }

            // In local-database mode the remote-server info texts and the reminder check box are
            // hidden. That hidden check box is what makes btSave_Click and btAbort_Click skip the
            // reminder flag.
            if (LocalDB)
            {
                tblInfoRDB_1.Visibility = Visibility.Collapsed;
                tblInfoRDB_2.Visibility = Visibility.Collapsed;
                cbBackupReminder.Visibility = Visibility.Collapsed;
            }

            // Training runs hide the options tab and disable opening the backup folder, whatever
            // the user's permissions.
            if (EnvironmentVM.EnvironmentInstance.TrainingRunMode)
            {
                btDBOpenBackupPath.IsEnabled = false;
                tiBackupOptions.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Asks the session's user principal whether it is allowed the combined DB_Backup and
        /// DB_BackupConfig functionalities. Every save, the restore and the backup path choice
        /// depend on this check.
        /// </summary>
        private bool HasAdminPermission() =>
          ((Session)_mainWindow.Session).UserAuthenticationViewModel.UserPrincipal.AllowedTo(Functionalities.DB_Backup | Functionalities.DB_BackupConfig);

        /// <summary>
        /// Reads the newest time in archiwizacja_log and shows it in lLastArchiving. It is called
        /// once at startup and again after each backup run.
        /// </summary>
        private void setLabelLastArchiving()
        {
            using (var connection = KKConfig.DatabaseFacade.DatabaseUseFactory.Use())
            {
                StringBuilder labelLastArchiving = new StringBuilder();
                SqlCommand command = new SqlCommand("SELECT MAX(czas) FROM archiwizacja_log", connection.Connection);
                var result = command.ExecuteScalar();
                // On an empty table MAX returns DBNull rather than null, and DBNull's text is
                // empty. The builder therefore stays empty and the "never" text is shown.
                if (result != null)
                {
                    labelLastArchiving.Append(result.ToString());
                }
                if (labelLastArchiving.Length == 0)
                {
                    labelLastArchiving.Append(LanguageDict.GetText("txtArchNever"));
                }
                else
                {
                    // A non-empty timestamp gets a space and the localized UTC suffix, because the
                    // stored time is shown as it is, without conversion.
                    labelLastArchiving.Append(" ");
                    labelLastArchiving.Append(LanguageDict.GetText("txtUTC"));
                }
                _lastArchiving = labelLastArchiving.ToString();
                lLastArchiving.Content = _lastArchiving;
            }
        }

        /// <summary>
        /// Records the hosting dock window so that btDBRestore_Click can later check whether other
        /// inner windows are open.
        /// </summary>
        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            this.DockWindow = parentOfContent;

            return this;
        }

        public MenuBarModelView TopMenuBar => null;
        public MenuBarModelView BottomMenuBar => null;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Saves path, reminder days and, when its check box is visible, the reminder flag, in that
        /// order. Each step shows its own error box on failure, and the later steps still run after
        /// an earlier one fails.
        /// </summary>
        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            // These start as true so that the skipped reminder step in local-database mode counts
            // as a success in the final check.
            bool? resultPath = true;
            bool? resultDaysTime = true;
            bool? resultReminderTime = true;

            resultPath = SavePath();
            if (resultPath == true)
            {
                // Only the read-only label is updated here. tbPath already holds the saved value,
                // and SavePath may have replaced an empty entry with the default folder.
                tblPath.Text = _path;
            }

            resultDaysTime = SaveBackupReminderDays();
            if (cbBackupReminder.Visibility == Visibility.Visible)
            {
                resultReminderTime = SaveBackupReminder();
            }

            // The confirmation appears and the view returns to the first tab only when every
            // attempted save succeeded. Otherwise the user stays on the options tab with the error
            // boxes already shown.
            if (resultPath == true && resultDaysTime == true && resultReminderTime == true)
            {
                MessageBox.Show(LanguageDict.GetText("txtArchMsgOptionsSavedCont"),
                    LanguageDict.GetText("txtArchMsgOptionsSavedHead"), MessageBoxButton.OK, MessageBoxImage.Information);
                tcBackup.SelectedIndex = 0; //Wracamy do kopii zapasowej
            }
        }

        /// <summary>
        /// Discards edits by copying the last saved values back into the controls and switching to
        /// the first tab. It is also called by tcBackup_SelectionChanged whenever the options tab
        /// is left.
        /// </summary>
        private void btAbort_Click(object sender, RoutedEventArgs e)
        {
            tblPath.Text = tbPath.Text = _path;
            tbBackupReminderDays.Text = _backupReminderDays;
            if (cbBackupReminder.Visibility == Visibility.Visible)
            {
                cbBackupReminder.IsChecked = _backupReminder;
            }

            tcBackup.SelectedIndex = 0; //Wracamy do kopii zapasowej
        }

        /// <summary>
        /// Validates and stores the backup path typed in tbPath. It returns false on missing
        /// rights, a path the server does not see as a directory, or any exception; _path changes
        /// only after the database write succeeds.
        /// </summary>
        private bool SavePath()
        {
            if (!HasAdminPermission())
            {
                MessageBox.Show(LanguageDict.GetText("txtArchMsgPathPermErrCont"),
                    LanguageDict.GetText("txtArchMsgPathPermErrHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            try
            {
                using (var connection = KKConfig.DatabaseFacade.DatabaseUseFactory.Use())
                {
                    // An empty entry is replaced before validation: with the application-data
                    // folder for a local database, or with the server's own backup path otherwise.
                    // The box then shows what was actually saved.
                    if (tbPath.Text == "")
                    {
                        if (LocalDB)
                        {
                            tbPath.Text = KKConfig.Paths.ApplicationDataFolderPath;
                        }
                        else
                        {
                            tbPath.Text = DatabaseBackupFacade.GetServerBackupPath(connection);
                        }
                    }

                    // The folder is checked with xp_fileexist on the SQL Server side, not on the
                    // client. For a remote server the path must therefore exist on the server
                    // machine. The batch returns only the file_is_a_directory column.
                    string chkdirectoryQueryString =
                        @"declare @chkdirectory as nvarchar(4000);" +
                        @"declare @folder_exists as int;" +
                        @"set @chkdirectory = @param_path;" +
                        @"declare @file_results table(file_exists int,file_is_a_directory int,parent_directory_exists int);" +
                        @"insert into @file_results(file_exists, file_is_a_directory, parent_directory_exists) exec master.dbo.xp_fileexist @chkdirectory;" +
                        @"select file_is_a_directory from @file_results;";
                    SqlCommand chkdirectoryQuery = new SqlCommand(chkdirectoryQueryString, connection.Connection);
                    chkdirectoryQuery.Parameters.Add("@param_path", System.Data.SqlDbType.NChar).Value = tbPath.Text;
                    var checkResult = chkdirectoryQuery.ExecuteScalar();
                    // A null result or 0 means the path is missing or is a file, so nothing is
                    // written. The error text differs between local and remote mode.
                    if (checkResult == null || (int)checkResult == 0)
                    {
                        if (LocalDB)
                        {
                            MessageBox.Show(LanguageDict.GetText("txtArchMsgPathNotExistLdbCont", tbPath.Text),
                                LanguageDict.GetText("txtArchMsgPathNotExistHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            MessageBox.Show(LanguageDict.GetText("txtArchMsgPathNotExistRdbCont", tbPath.Text),
                                LanguageDict.GetText("txtArchMsgPathNotExistHead"), MessageBoxButton.OK, MessageBoxImage.Error);

                        }

                        return false;
                    }

                    // Upsert: the existence of the BACKUP_PATH row decides between UPDATE and
                    // INSERT, so the options table ends up with a single row for this id.
                    checkResult = new SqlCommand("SELECT id FROM options WHERE id = 'BACKUP_PATH'", connection.Connection).ExecuteScalar();
                    if (checkResult != null)
                    {
                        SqlCommand query = new SqlCommand("UPDATE options SET value = @param_path WHERE id = 'BACKUP_PATH'", connection.Connection);
                        query.Parameters.Add("@param_path", System.Data.SqlDbType.NChar).Value = tbPath.Text;
                        query.ExecuteNonQuery();
                    }
                    else
                    {
                        SqlCommand query = new SqlCommand("INSERT INTO options(id, value) VALUES('BACKUP_PATH', @param_path)", connection.Connection);
                        query.Parameters.Add("@param_path", System.Data.SqlDbType.NChar).Value = tbPath.Text;
                        query.ExecuteNonQuery();
                    }

                    _path = tbPath.Text;
                }
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                // On failure the text box goes back to the last saved path, so the screen never
                // shows a value the database rejected.
                tbPath.Text = _path; // przywrócenie ustawienia
                MessageBox.Show(LanguageDict.GetText("txtArchMsgPathSaveErrCont", ex.Message),
                    LanguageDict.GetText("txtArchMsgPathSaveErrHead", null), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the reminder check box as "1" or "0" under BACKUP_REMINDER with the same
        /// update-or-insert pattern, then mirrors the stored value into _backupReminder.
        /// </summary>
        private bool SaveBackupReminder()
        {
            if (!HasAdminPermission())
            {
                MessageBox.Show(LanguageDict.GetText("txtArchMsgReminderPermErrCont", null),
                    LanguageDict.GetText("txtArchMsgReminderPermErrHead", null), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            try
            {
                using (var connection = KKConfig.DatabaseFacade.DatabaseUseFactory.Use())
                {
                    string isEnabled = "0";
                    // An indeterminate (null) check state is stored as "0", the same as unchecked.
                    if (cbBackupReminder.IsChecked != null)
                    {
                        if (cbBackupReminder.IsChecked.Value)
                        {
                            isEnabled = "1";
                        }
                    }

                    var checkResult = new SqlCommand("SELECT id FROM options WHERE id = 'BACKUP_REMINDER'", connection.Connection).ExecuteScalar();
                    if (checkResult != null)
                    {
                        SqlCommand query = new SqlCommand("UPDATE options SET value = @param WHERE id = 'BACKUP_REMINDER'", connection.Connection);
                        query.Parameters.Add("@param", System.Data.SqlDbType.NChar).Value = isEnabled;
                        query.ExecuteNonQuery();
                    }
                    else
                    {
                        SqlCommand query = new SqlCommand("INSERT INTO options(id, value) VALUES('BACKUP_REMINDER', @param)", connection.Connection);
                        query.Parameters.Add("@param", System.Data.SqlDbType.NChar).Value = isEnabled;
                        query.ExecuteNonQuery();
                    }

                    if (isEnabled == "1")
                    {
                        _backupReminder = true;
                    }
                    else
                    {
                        _backupReminder = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                cbBackupReminder.IsChecked = _backupReminder; // przywrócenie ustawienia
                MessageBox.Show(LanguageDict.GetText("txtArchMsgReminderSaveErrCont", ex.Message),
                    LanguageDict.GetText("txtArchMsgReminderSaveErrHead", null), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the reminder interval under BACKUP_REMINDER_DAYS. A value outside the allowed
        /// range is replaced by the default instead of being rejected, so this step succeeds for
        /// any text.
        /// </summary>
        private bool SaveBackupReminderDays()
        {
            if (!HasAdminPermission())
            {
                MessageBox.Show(LanguageDict.GetText("txtArchMsgReminderPermErrCont", null),
                    LanguageDict.GetText("txtArchMsgReminderPermErrHead", null), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            try
            {
                using (var connection = KKConfig.DatabaseFacade.DatabaseUseFactory.Use())
                {
                    int newReminderDays = -1;
                    // When parsing fails, TryParse sets the value to 0, and that 0 then goes
                    // through the same range check. For example, "abc" becomes 0 and is then
                    // replaced by the default if 0 is below BACKUP_REMINDER_DAYS_MIN.
                    int.TryParse(tbBackupReminderDays.Text, out newReminderDays);
                    if (newReminderDays < DatabaseConstants.BACKUP_REMINDER_DAYS_MIN || newReminderDays > DatabaseConstants.BACKUP_REMINDER_DAYS_MAX)
                    {
                        newReminderDays = DatabaseConstants.BACKUP_REMINDER_DAYS_DEFAULT;
                    }

                    var checkResult = new SqlCommand("SELECT id FROM options WHERE id = 'BACKUP_REMINDER_DAYS'", connection.Connection).ExecuteScalar();
                    if (checkResult != null)
                    {
                        SqlCommand query = new SqlCommand("UPDATE options SET value = @param WHERE id = 'BACKUP_REMINDER_DAYS'", connection.Connection);
                        query.Parameters.Add("@param", System.Data.SqlDbType.NChar).Value = newReminderDays.ToString();
                        query.ExecuteNonQuery();
                    }
                    else
                    {
                        SqlCommand query = new SqlCommand("INSERT INTO options(id, value) VALUES('BACKUP_REMINDER_DAYS', @param)", connection.Connection);
                        query.Parameters.Add("@param", System.Data.SqlDbType.NChar).Value = newReminderDays.ToString();
                        query.ExecuteNonQuery();
                    }

                    // The box is rewritten with the number actually stored, so a corrected
                    // out-of-range entry shows the default after saving.
                    tbBackupReminderDays.Text = _backupReminderDays = newReminderDays.ToString();
                }
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                tbBackupReminderDays.Text = _backupReminderDays; // przywrócenie ustawienia
                MessageBox.Show(LanguageDict.GetText("txtArchMsgReminderSaveErrCont", ex.Message),
                    LanguageDict.GetText("txtArchMsgReminderSaveErrHead", null), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs a backup under the current thread's identity, cast to KomIdentity, then refreshes
        /// the last-archiving label.
        /// </summary>
        private void btDBBackup_Click(object sender, RoutedEventArgs e)
        {
            DatabaseBackupFacade backupFacade = new DatabaseBackupFacade(KKConfig.DatabaseFacade);

            string filePath = null;
            if (HasAdminPermission())
            {
                // Admins back up to the folder currently typed in tbPath, even if it has not been
                // saved, with a trailing backslash added. Other users pass null instead of a
                // folder.
                filePath = tbPath.Text + @"\";
            }
            backupFacade.Backup((KomIdentity)Thread.CurrentPrincipal.Identity, filePath);

            setLabelLastArchiving();
        }

        private void btDBOpenBackupPath_Click(object sender, RoutedEventArgs e)
        {
            // Opens Explorer on the path read fresh from the database, not on the text box, so
            // unsaved edits are ignored.
            Process.Start("explorer.exe", new DatabaseBackupFacade(KKConfig.DatabaseFacade).GetBackupPath());
        }

        /// <summary>
        /// Restore needs admin rights and no other inner dock windows open. Local databases restore
        /// from a chosen .bak file; other setups go through the modal restore window.
        /// </summary>
        private void btDBRestore_Click(object sender, RoutedEventArgs e)
        {
            if (!HasAdminPermission())
            {
                MessageBox.Show(LanguageDict.GetText("txtArchMsgRestorePermErrCont", null),
                    LanguageDict.GetText("txtArchMsgRestorePermErrHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (DbOptionsDockWinContent.IsOtherDockWindowOpened(this.DockWindow))
            {
                MessageBox.Show("Przed rozpoczęciem, musisz zamknąć pozostałe okna wewnętrzne aplikacji.",
                    "Konfiguracja", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            var backupFacade = new DatabaseBackupFacade(KKConfig.DatabaseFacade);
            bool restoreSuccess = LocalDB ? RestoreFromLocalDB(backupFacade) : DatabaseRestoreBackupWindow.ShowModal(_mainWindow, backupFacade, _mainWindow.Session);

            if (restoreSuccess)
            {
                // After a successful restore a new application instance is started. The current
                // window is closed with its backup-on-exit check turned off, and the application
                // shuts down.
                App.RunBridaZaAnotherTime();

                _mainWindow.closingWithoutCheckBackup = true;
                _mainWindow.Close();
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Returns true only when the user picks a file, confirms the question and the facade
        /// reports a successful restore. The &amp;&amp; chain stops at the first false step, so a
        /// cancelled dialog never asks the question.
        /// </summary>
        private bool RestoreFromLocalDB(DatabaseBackupFacade backupFacade)
        {
            OpenFileDialog openFile = new OpenFileDialog()
            {
                DefaultExt = ".bak",
                Filter = "Mdf Backup Files (*.bak)|*.bak|All Files|*.*",
                CheckPathExists = true,
                CheckFileExists = true
            };

            try
            {
                // A failure to read the saved backup folder is reported but does not stop the
                // dialog; it just opens without that starting directory.
                openFile.InitialDirectory = backupFacade.GetBackupPath();
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                MessageBox.Show(LanguageDict.GetText("txtArchMsgDBErrCont", ex.Message),
                    LanguageDict.GetText("txtArchMsgDBErrHead"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            var result = openFile.ShowDialog();
            return result == true && MessageBox.Show(
                LanguageDict.GetText("txtArchMsgRestoreQuestionCont", openFile.FileName),
                LanguageDict.GetText("txtArchMsgRestoreQuestionHead"), MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.Yes && backupFacade.RestoreBackupExecution(openFile.FileName, _mainWindow.Session);
        }

        /// <summary>
        /// Returns the parent settings window to its main content.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e) =>
            _mainContent.ChangeContent(UstawieniaDockWindow.CONTENT.MAIN, null);

        /// <summary>
        /// Uses a Windows Forms folder picker that starts at the current text-box path. A confirmed
        /// choice is saved at once through SavePath, without updating tblPath or showing a success
        /// message.
        /// </summary>
        private void btPathDialog_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog()
            {
                SelectedPath = tbPath.Text
            };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                tbPath.Text = dialog.SelectedPath;
                SavePath();
            }
        }

        public void CloseContent()
        {
        }

        public IDockWindowContent OwnerDockWindow => null;

        /// <summary>
        /// Leaving the options tab by any route, including the SelectedIndex = 0 in the save
        /// handler, runs the abort logic. After a successful save this only reloads the values just
        /// stored.
        /// </summary>
        private void tcBackup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Contains(tiBackupOptions))
            {
                btAbort_Click(sender, e);
            }
        }
    }
}
