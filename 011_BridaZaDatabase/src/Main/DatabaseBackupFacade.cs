/*
 * Checks whether the connected SQL Server database is due for a backup, asks the user through WPF
 * message boxes, writes full backups and restores them. Reminder settings and the backup folder
 * come from the options table. The age of the last backup comes from archiwizacja_log, which each
 * backup appends to in the same batch as the BACKUP statement. The constructor reads that age once
 * and caches it, so IsBackupNecessary and AskUser work from the value seen at construction.
 * Restore runs in two connections: the first validates the file and gathers file names, and the
 * second switches to single-user mode and replaces the database. After any failure, a recovery
 * step tries to return the database to multi-user mode and recreate the session.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Windows;
using DalbeBex.Common;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Common;
using BridaZa.Database.Functions;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;

namespace BridaZa.Database.Main
{
    public class DatabaseBackupFacade
    {
        public IDatabaseFacade DatabaseFacade { get; }

        /// <summary>
        /// Days since the newest archiwizacja_log entry, where -1 means nothing was logged. It is
        /// read once and is not refreshed after Backup, so a later IsBackupNecessary on the same
        /// instance still sees the old age.
        /// </summary>
        private int _daysLastBackup = -1;

        public DatabaseBackupFacade(IDatabaseFacade databaseFacade)
        {
            DatabaseFacade = databaseFacade;
            // The query runs here, so constructing this object needs a reachable database; a
            // SqlException from GetDaysLastBackup propagates to the caller.
            _daysLastBackup = GetDaysLastBackup();
        }

        /// <summary>
        /// Sprawdza, czy ostatnia kopia bazy danych jest przestarzała.
        /// </summary>
        public bool IsBackupNecessary()
        {
            // On LocalDB the reminder applies whatever BACKUP_REMINDER holds; otherwise that
            // option must be non-zero. It fires when no backup was logged or the age exceeds the
            // limit: with a 7-day limit an age of 7 gives false and 8 gives true. Short-circuiting
            // skips GetBackupReminder on LocalDB and skips GetBackupReminderDays when the age is
            // -1.
            return ((DatabaseFacade.ConnectionProperties.LocalDB || GetBackupReminder()) &&
                    (_daysLastBackup == -1 || _daysLastBackup > GetBackupReminderDays()));

        }
        public MessageBoxResult AskUser()
        {
            string content;
            // A cached age of -1 selects the text without a day count; otherwise the age is
            // inserted into the message.
            if (_daysLastBackup == -1)
                content = LanguageDict.GetText("txtArchMsgExpiredBackupNeverCont");
            else
                content = LanguageDict.GetText("txtArchMsgExpiredBackupDaysCont", _daysLastBackup.ToString());

            WPFCommonFunctions.SetForegroundMainWindow();

            MessageBoxResult messageBoxResult = MessageBox
                    .Show(content, LanguageDict.GetText("txtArchMsgExpiredBackupHead"), MessageBoxButton.YesNo,
                        MessageBoxImage.Warning);
            return messageBoxResult;
        }

        public MessageBoxResult AskUserIfNeeded()
        {
            if (IsBackupNecessary())
            {
                return AskUser();
            }
            // None means no question was asked; InteractiveBackup treats it like No and skips the
            // backup.
            return MessageBoxResult.None;
        }

        public int GetBackupReminderDays()
        {
            using (IDatabaseUse databaseUse = DatabaseFacade.DatabaseUseFactory.Use())
            {
                var command = new SqlCommand("SELECT value FROM options WHERE id = 'BACKUP_REMINDER_DAYS'", databaseUse.Connection);
                object o = command.ExecuteScalar();
                int days = -1;
                if (o != null && o != DBNull.Value)
                {
                    // On a parse failure TryParse writes 0, so text such as "abc" becomes 0 and is
                    // then judged by the range check below.
                    Int32.TryParse(o.ToString(), out days);
                }

                // Missing, NULL, unparsable and out-of-range values all end up as the default; the
                // -1 start value is always replaced unless -1 lies inside MIN..MAX.
                if (days < DatabaseConstants.BACKUP_REMINDER_DAYS_MIN || days > DatabaseConstants.BACKUP_REMINDER_DAYS_MAX) //validation
                    days = DatabaseConstants.BACKUP_REMINDER_DAYS_DEFAULT; //param default

                return days;
            }
        }

        public bool GetBackupReminder()
        {
            using (IDatabaseUse databaseUse = DatabaseFacade.DatabaseUseFactory.Use())
            {
                var command = new SqlCommand("SELECT value FROM options WHERE id = 'BACKUP_REMINDER'", databaseUse.Connection);
                object o = command.ExecuteScalar();
                int days = -1;
                if (o != null && o != DBNull.Value)
                {
                    Int32.TryParse(o.ToString(), out days);
                }
                // A missing row or NULL leaves -1, which is not 0, so the reminder counts as on.
                // Only a stored 0, or text that fails to parse (TryParse yields 0), turns it off.
                return days != 0;
            }
        }

        public bool InteractiveBackup(IUserIdentity user, string otherBackupPath = null)
        {
            var res = AskUserIfNeeded();
            // Backup runs only if a question was asked and answered Yes; otherwise the result is
            // false with nothing written.
            return res == MessageBoxResult.Yes && Backup(user, otherBackupPath);
        }
        
        /// <summary>
        /// Writes a full backup of the connected database and records it in archiwizacja_log. It
        /// then shows a success or error box and returns true only on success. The file path is
        /// resolved by the SQL Server instance, not by this process, except for the LocalDB folder
        /// creation below.
        /// </summary>
        public bool Backup(IUserIdentity user, string otherBackupPath = null)
        {
            LogFile.Report(TraceEventType.Start, 10, "Rozpoczęcie wykonywania kopii bazy danych.");

            // Only SqlException is caught below; any other exception leaves the method without a
            // message box or the stop log entry.
            try
            {
                using (IDatabaseUse databaseUse = DatabaseFacade.DatabaseUseFactory.Use())
                {
                    // The database name comes from the open connection, so the backup targets
                    // whichever database the connection string selects.
                    string dbName = databaseUse.Connection.Database;
                    
                    string backupPath;
                    // A supplied path is used as is and must already end with a separator, because
                    // the file name is appended directly; the configured path gets one added here.
                    if (string.IsNullOrEmpty(otherBackupPath))
                        backupPath = GetBackupPath(databaseUse) + "\\";
                    else
                        backupPath = otherBackupPath;

                    // Only for LocalDB is the folder created from this process, since LocalDB runs
                    // on this machine and writes to its local file system.
                    if (DatabaseFacade.ConnectionProperties.LocalDB && !System.IO.Directory.Exists(backupPath))
                    {
                        try
                        {
                            System.IO.Directory.CreateDirectory(backupPath);
                        }
                        catch (Exception exc)
                        {
                            LogFile.Report(TraceEventType.Error, exc);
                            MessageBox.Show(exc.Message, LanguageDict.GetText("txtArchMsgCreateDirectoryFailedCaption"), MessageBoxButton.OK, MessageBoxImage.Error);
                            // Returns before any SQL runs, so no log row is written.
                            return false;
                        }
                    }

                    int dbver = databaseUse.Functions.GetDatabaseVersion();
                    // Server UTC time serves as both the file-name stamp and the log timestamp.
                    // This keeps them equal and in line with GETUTCDATE in GetDaysLastBackup.
                    DateTime date = databaseUse.Functions.GetUTCDateTime();
                    // The name carries the schema version and the server UTC time. For example,
                    // version 57 at 14:05:09 on 3 Mar 2024 gives
                    // bridaza_kopia_v57_2024-03-03_14.05.09UTC.bak.
                    string backupFileName = "bridaza_kopia_v" + dbver + "_" +
                                      date.ToString("yyyy-MM-dd_HH.mm.ssUTC") + ".bak";

                    // The database name cannot be a parameter in BACKUP DATABASE, so closing
                    // brackets are doubled to keep the bracketed identifier intact: a]b becomes
                    // [a]]b]. INIT overwrites any backup sets already in a file with the same
                    // name. The log INSERT follows in the same batch.
                    var sc = new SqlCommand(
                        $"BACKUP DATABASE [{dbName.Replace("]", "]]")}] TO DISK = @param_file WITH DESCRIPTION = @param_dbver, NOFORMAT, INIT, NAME = @param_name, SKIP, NOREWIND, NOUNLOAD, STATS = 10; " +
                        $"INSERT INTO archiwizacja_log(czas, id_uzytkownika, login) VALUES(@param_czas, @param_iduser, @param_login);", databaseUse.Connection);

                    sc.Parameters.Add("@param_czas", System.Data.SqlDbType.DateTime).Value = date;
                    // Without a user the log row gets id -1 and a fixed placeholder login.
                    sc.Parameters.Add("@param_iduser", System.Data.SqlDbType.Int).Value = user != null ? user.Id : -1;
                    sc.Parameters.Add("@param_login", System.Data.SqlDbType.NChar).Value = user != null ? user.Name : "bez_logowania";

                    sc.Parameters.Add("@param_name", System.Data.SqlDbType.NChar).Value = dbName + "-Full Database Backup";
                    sc.Parameters.Add("@param_file", System.Data.SqlDbType.NChar).Value = backupPath + backupFileName;
                    // This [ver]…[/ver] description is what RestoreBackupExecution reads back from
                    // RESTORE HEADERONLY to check version compatibility.
                    sc.Parameters.Add("@param_dbver", System.Data.SqlDbType.NChar).Value =
                        "[ver]" + dbver + "[/ver]";

                    sc.ExecuteNonQuery();

                    string server = databaseUse.Functions.GetMachineName();
                    if (!string.IsNullOrEmpty(server))
                    {
                        // The server name is wrapped in a phrase with a trailing space for the
                        // message text; an empty name leaves the phrase empty.
                        server = "na serwerze " + server + " ";
                    }
                    LogFile.Report(TraceEventType.Information, 0, 
                        LanguageDict.GetText("txtArchMsgBackupSuccessContLog",
                            backupPath + backupFileName, server, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

                    MessageBox.Show(
                        LanguageDict.GetText("txtArchMsgBackupSuccessCont",
                            backupPath + backupFileName, server),
                        LanguageDict.GetText("txtArchMsgBackupSuccessHead"),
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (SqlException exc)
            {
                LogFile.Report(TraceEventType.Error, exc);
                // SqlException number 262 gets the permission-specific texts; every other number
                // gets the generic failure text.
                if (exc.Number == 262)
                {
                    MessageBox.Show(
                        LanguageDict.GetText("txtArchMsgBackupDBPermErrCont", exc.Message),
                        LanguageDict.GetText("txtArchMsgBackupDBPermErrHead"), MessageBoxButton.OK, MessageBoxImage.Error);

                }
                else
                {
                    MessageBox.Show(LanguageDict.GetText("txtArchMsgBackupFailedCont", exc.Message),
                        LanguageDict.GetText("txtArchMsgBackupFailedHead"),
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // Failure paths return before the stop log entry, so only a completed backup logs
                // it.
                return false;
            }
        
            
            LogFile.Report(TraceEventType.Stop, 10, "Zakończono wykonywanie kopii bazy danych.");
            
            return true;
        }

        public string GetBackupPath()
        {
            using (IDatabaseUse databaseUse = DatabaseFacade.DatabaseUseFactory.Use())
            {
                return GetBackupPath(databaseUse);
            }
        }

        /// <summary>
        /// Reads BACKUP_PATH on the caller's connection and transaction. An empty value falls back
        /// to the local config folder for LocalDB, or to the server's default backup directory
        /// otherwise, which may itself be empty.
        /// </summary>
        private string GetBackupPath(IConnectionParameters cp)
        {
            var command = new SqlCommand("SELECT value FROM options WHERE id = 'BACKUP_PATH'", cp.Connection, cp.Transaction);
            object o = command.ExecuteScalar();
            string str;
            if (o != null)
            {
                // A NULL column arrives as DBNull, whose ToString is empty, so it takes the same
                // fallback as a missing row.
                str = o.ToString();
            }
            else
            {
                str = "";
            }

            if (str == "")
            {
                if (DatabaseFacade.ConnectionProperties.LocalDB)
                {
                    str = DatabaseFacade.ConfigPaths.BackupFolderPath;
                }
                else
                {
                    str = GetServerBackupPath(cp);
                }
            }
            return str;
        }

        public static string GetServerBackupPath(IConnectionParameters cp)
        {
            // xp_instance_regread reads the instance's BackupDirectory registry value and returns
            // it in the Data column of one row.
            var command = new SqlCommand("EXEC master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE', N'Software\\Microsoft\\MSSQLServer\\MSSQLServer',N'BackupDirectory'", cp.Connection, cp.Transaction);
            SqlDataReader result = command.ExecuteReader();
            string backupPath = "";
            // No row or a NULL value leaves the empty string.
            if (result.Read() && !(result["Data"] is DBNull))
                backupPath = (string) result["Data"];
            result.Close();
            return backupPath;
        }
        
        
        public int GetDaysLastBackup()
        {
                using (IDatabaseUse databaseUse = DatabaseFacade.DatabaseUseFactory.Use())
                {
                    // DATEDIFF counts UTC day boundaries crossed, not full 24-hour spans: a backup
                    // at 23:50 UTC gives 1 at 00:10 the next day. With an empty log, MAX gives
                    // NULL, DATEDIFF gives NULL and the result is -1.
                    var command = new SqlCommand("SELECT DATEDIFF (day, (SELECT MAX(czas) FROM archiwizacja_log), GETUTCDATE())", databaseUse.Connection);
                    object o = command.ExecuteScalar();
                    int days = -1;
                    if (o != null && o != DBNull.Value)
                    {
                        // DATEDIFF returns int, so the boxed value unboxes directly.
                        days = (int)o;
                    }

                    return days;
                }
        }


        /// <param name="sessionService">service which contain list of users with database connections</param>
        public bool ShowNoticeAboutOtherUsersWithActiveSession(ISessionService sessionService)
        {
            // Without a session service no names can be listed, so the user only gets a general
            // warning, and Yes lets the restore continue.
            if (sessionService == null)
            {
                return MessageBox.Show("Poinformuj wszystkich korzystających z KomKODa, aby zamknęli aplikacje.\n\nKontynuować?", "Uwaga", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
            }

            List<string> u = sessionService.ListActiveUserSessions(true);
            // With no other active sessions the restore proceeds without asking.
            if (u.Count > 0)
            {
                string names = string.Join(", ", u);
                return MessageBox.Show("Aktualnie z aplikacji korzystają następujące osoby:\n" + names + "\n\nPoinformuj ich, aby wyłączyli aplikacje.\n\nKontynuować?", "Uwaga", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
            }

            return true;
        }
        
        /// <summary>
        /// The method returns true only after RESTORE completes; validation exits, a No from the
        /// user and every caught exception return false.
        /// </summary>
        public bool RestoreBackupExecution(string filePath, ISessionService sessionService = null)
        {
            // Set only by the catch blocks, so recovery runs after exceptions. Validation failures
            // that return early skip recovery because nothing has been changed yet.
            bool changeDatabaseMode = false;
            
            if (string.IsNullOrEmpty(filePath))
            {
                MessageBox.Show("Wpisz odpowiednią nazwę pliku.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            if (!ShowNoticeAboutOtherUsersWithActiveSession(sessionService))
            {
                return false;
            }
                        
            string mdfName;
            string ldfName;
            string dbName;
            string mdfLogicalName = "";
            string ldfLogicalName = "";
            SqlDataReader reader;
            
            try
            {
                // SESJA 1
                using (IDatabaseUse databaseUse = DatabaseFacade.DatabaseUseFactory.Use())
                {
                    var c = new SqlCommand("RESTORE HEADERONLY FROM DISK = @param_file",databaseUse.Connection);
                    c.Parameters.Add("@param_file", System.Data.SqlDbType.NChar).Value = filePath;
                    // Each reader is closed before the next command on this connection, because a
                    // SqlConnection allows one open reader unless MARS is enabled.
                    reader = c.ExecuteReader();

                    int dbver = 0;
                    string[] str = Array.Empty<string>();
                    if (reader.Read() && !(reader["BackupDescription"] is DBNull))
                        str = ((string) reader["BackupDescription"]).Split(new[] { "[ver]", "[/ver]" }, 20, StringSplitOptions.None);

                    if (str.Length > 1)
                        Int32.TryParse(str[1], out dbver);
                    else
                        dbver = -1;

                    reader.Close();



                    // Versions below this are refused; 2 and above go on to the upper-bound check.
                    int compatibleVer = 2;
                    // -1 marks a backup without a version marker, which may still be restored once
                    // the user confirms.
                    if (dbver == -1)
                    {
                        if (MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreExternalCont"),
                                LanguageDict.GetText("txtArchMsgRestoreExternalHead"),
                                MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                        {
                            return false;
                        }
                    }
                    else if (dbver < compatibleVer)
                    {
                        MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreDBVerInvalidCont", dbver.ToString(), compatibleVer.ToString()), LanguageDict.GetText("txtArchMsgRestoreDBVerInvalidHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    else
                    {
                        int dbreq = databaseUse.Functions.GetAppRequireVersion();
                        
                        // A backup newer than the version this application requires is refused,
                        // e.g. 60 against 57; equal or lower versions from 2 upward pass.
                        if (dbver > dbreq)
                        {
                            MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreDBVerInvalid2Cont", dbver.ToString(), dbreq.ToString()), LanguageDict.GetText("txtArchMsgRestoreDBVerInvalid2Head"), MessageBoxButton.OK, MessageBoxImage.Error);
                            return false;
                        }
                    }



                    dbName = databaseUse.Connection.Database;
                    
                    // In sys.master_files type 1 is the log file and type 0 below is the data file
                    // of the current database (db_id()). Their physical paths become the MOVE
                    // targets, so the restored files land on the existing files' locations.
                    var c2 = new SqlCommand("SELECT physical_name FROM sys.master_files WHERE database_id = db_id() AND type = 1",databaseUse.Connection);
                    object o1 = c2.ExecuteScalar();
                    if (o1 != null && o1.ToString() != "")
                    {
                        ldfName = o1.ToString();
                    }
                    else
                    {
                        MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreFailedCont", LanguageDict.GetText("txtArchMsgRestoreFailedPNLdf")), LanguageDict.GetText("txtArchMsgRestoreFailedHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }

                    var c3 = new SqlCommand("SELECT physical_name FROM sys.master_files WHERE database_id = db_id() AND type = 0",databaseUse.Connection);
                    o1 = c3.ExecuteScalar();
                    if (o1 != null && o1.ToString() != "")
                    {
                        mdfName = o1.ToString();
                    }
                    else
                    {
                        MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreFailedCont", LanguageDict.GetText("txtArchMsgRestoreFailedPNMdf")), LanguageDict.GetText("txtArchMsgRestoreFailedHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    




                    var c4 = new SqlCommand("RESTORE FILELISTONLY FROM DISK = @param_file",databaseUse.Connection);
                    c4.Parameters.Add("@param_file", System.Data.SqlDbType.NChar).Value = filePath;
                    reader = c4.ExecuteReader();
                    while (reader.Read())
                    {
                        // Type D is a data file and L a log file. If the backup holds several of
                        // one type, the last one read wins and only that one gets a MOVE clause.
                        if ((string)reader["Type"] == "D")
                            mdfLogicalName = (string)reader["LogicalName"];
                        else if ((string)reader["Type"] == "L")
                            ldfLogicalName = (string)reader["LogicalName"];
                    }
                    reader.Close();

                    if (string.IsNullOrEmpty(mdfLogicalName))
                    {
                        MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreFailedCont", "Logical name .MDF backup file not found."), LanguageDict.GetText("txtArchMsgRestoreFailedHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }

                    if (string.IsNullOrEmpty(ldfLogicalName))
                    {
                        MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreFailedCont", "Logical name .LDF backup file not found."), LanguageDict.GetText("txtArchMsgRestoreFailedHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                } 
                // KONIEC SESJI 1

                //SESJA 2
                if (sessionService != null)
                {
                    // The app's own session is deactivated before the restore; only the failure
                    // path below recreates it, and success does not.
                    sessionService.DeactiveSession();
                }
                using (IDatabaseUse databaseUse = DatabaseFacade.DatabaseUseFactory.Use())
                {
                    // Single-user mode is set before RESTORE. USE [master] then moves this
                    // connection off the target database so that REPLACE can overwrite it.
                    DatabaseRawFunctions.SetUserAccessMode(databaseUse.Connection, DatabaseRawFunctions.UserAccessMode.SINGLE_USER);
                    var c5 = new SqlCommand("USE [master]; RESTORE DATABASE [" + dbName.Replace("]", "]]") + "] FROM DISK = @param_file WITH FILE = 1, NOUNLOAD, REPLACE, STATS = 10, MOVE @param_logicalmdf TO @param_physicalmdf, MOVE @param_logicalldf TO @param_physicalldf", databaseUse.Connection);
                    c5.Parameters.Add("@param_logicalmdf", System.Data.SqlDbType.NChar).Value = mdfLogicalName;
                    c5.Parameters.Add("@param_physicalmdf", System.Data.SqlDbType.NChar).Value = mdfName;
                    c5.Parameters.Add("@param_logicalldf", System.Data.SqlDbType.NChar).Value = ldfLogicalName;
                    c5.Parameters.Add("@param_physicalldf", System.Data.SqlDbType.NChar).Value = ldfName;
                    c5.Parameters.Add("@param_file", System.Data.SqlDbType.NChar).Value = filePath;
                    c5.ExecuteNonQuery();
                } 
                // KONIEC SESJI 2

                MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreSuccessCont"),
                    LanguageDict.GetText("txtArchMsgRestoreSuccessHead"),
                    MessageBoxButton.OK, MessageBoxImage.Information);
                
                return true;
            }
            catch (SqlException exc)
            {
                LogFile.Report(TraceEventType.Error, exc);
                if (exc.Number == 262)
                {
                    MessageBox.Show(
                        LanguageDict.GetText("txtArchMsgRestoreDBPermErrCont", exc.Message),
                        LanguageDict.GetText("txtArchMsgRestoreDBPermErrHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (exc.Number == 3201)
                {
                    MessageBox.Show(
                        LanguageDict.GetText("txtArchMsgRestoreFailedPrivilage", exc.Message),
                        LanguageDict.GetText("txtArchMsgRestoreDBPermErrHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreFailedCont", exc.Message),
                        LanguageDict.GetText("txtArchMsgRestoreFailedHead"),
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // Any SqlException, including one during validation in the first connection, sends
                // control to the recovery block.
                changeDatabaseMode = true;
            }
            catch (Exception exc)
            {
                LogFile.Report(TraceEventType.Error, exc);
                MessageBox.Show(LanguageDict.GetText("txtArchMsgRestoreFailedCont", exc.Message),
                    LanguageDict.GetText("txtArchMsgRestoreFailedHead"), MessageBoxButton.OK, MessageBoxImage.Error);
                changeDatabaseMode = true;
            }
            
            if (changeDatabaseMode)
            {
                try
                {
                    // The mode check goes through FunctionsWDB rather than a DatabaseUse, and
                    // MULTI_USER is set only when the database is not already multi-user.
                    if (DatabaseFacade.FunctionsWDB.IsMultiUserMode() == false)
                    {
                        using (IDatabaseUse databaseUse = DatabaseFacade.DatabaseUseFactory.Use())
                        {
                            DatabaseRawFunctions.SetUserAccessMode(databaseUse.Connection, DatabaseRawFunctions.UserAccessMode.MULTI_USER);
                        } 
                    }
                    // KONIEC SESJI 3
                    
                    using (IDatabaseUse databaseUse = DatabaseFacade.DatabaseUseFactory.Use())
                    {
                        // CreateSession runs even when the failure happened before
                        // DeactiveSession, i.e. during validation.
                        databaseUse.Advanced.Open();

                        if (sessionService != null)
                        {
                            sessionService.CreateSession();
                        }
                    }
                }
                catch
                {
                    // A failure during recovery still returns false, since the restore did not
                    // succeed.
                    return false;
                }
            }


            // Reached only after a caught failure, whether or not recovery succeeded.
            return false;
        }

    }
}
