/*
 * Static helpers for database setup and user records: creating and updating a new database,
 * storing the current school year start, enabling a server trace flag, and rewriting a user's
 * login or role. Both user methods load the row by id over one database use, stop if it is
 * missing, change and save it, then log the activity over that same use. Any SqlException there is
 * logged and shown, and it ends the process.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Windows;
using DalbeBex.Diagnostic;
using TextDict = DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication;
using BridaZa.Authentication.Activities;
using static BridaZa.Authentication.DataSets;
using BridaZa.Authentication.DataSetsTableAdapters;
using BridaZa.Database.Connection;
using BridaZa.Database.Main;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Activity;

namespace BridaZa.ElementySystemu.Database
{
    public static class LegacyDatabase
    {
        /// <summary>
        /// Returns null on success, or the localized error text for a SqlException; other
        /// exceptions, including the one CreateDBAndUpdate throws on a failed update, reach the
        /// caller.
        /// </summary>
        public static string? CreateDB_KP979_ShowException(IBridaZaConfig kkConfig)
        {
            try
            {
                IDatabaseFacade db = kkConfig.DatabaseFacade;
                CreateDBAndUpdate(db, true, false);
                DateTime now = db.GetUTCDateTime();
                // Stores the school-year start from the server's UTC time: months 9 to 12 of year
                // N give N, months 1 to 8 give N-1.
                Properties.Settings.Default.StudyListYearSchoolFrom = now.Month > 8 ? now.Year : now.Year - 1;
                Properties.Settings.Default.Save();
            }
            catch (SqlException ex)
            {
                kkConfig.Log.Report(TraceEventType.Error, ex);
                // Error number 262 selects the txtArchMsgCreateDBPermErrCont text and any other
                // number selects the generic failure text, each with the server message inserted.
                return ex.Number == 262 ?
                    kkConfig.LanguageDict.GetText("txtArchMsgCreateDBPermErrCont", ex.Message) :
                    kkConfig.LanguageDict.GetText("txtArchMsgCreateDBFailedCont", ex.Message);
            }

            return null;
        }

        public static void CreateDBAndUpdate(IDatabaseFacade databaseFacade, bool showProgressUI, bool showMessages)
        {
            databaseFacade.FunctionsWDB.CreateNewDatabase();
            DatabaseUpdateFacade updateFacade = new(databaseFacade, !showProgressUI);
            // A false result from Update becomes an exception, so a failed update reaches callers
            // like a failed creation.
            if (!updateFacade.Update(showMessages))
            {
                throw new Exception("Proces aktualizacji zakończył się niepowodzeniem.");
            }
        }

        public static void SetSqlServerOptionToOmmitId1000Jump(IConnectionStringFactory connectionStringFactory)
        {
            try
            {
                string connectionString =
                    connectionStringFactory.GetConnectionString(ConnectionStringType.AsAdministrator);
                using LazyConnection lazyConnection = new(connectionString);
                // Turns on trace flag 272 server-wide (-1) with administrator credentials; any
                // SqlException, such as from missing rights, is ignored so the caller continues.
                SqlCommand command = new("DBCC TRACEON (272, -1)", lazyConnection.Connection);
                command.ExecuteNonQuery();
            }
            catch (SqlException)
            {
            }
        }

        public static void UpdateUserPassword(IDatabaseProvider databaseProvider, int userId, string user, string password)
        {
            try
            {
                using IDatabaseUse dbUse = databaseProvider.DatabaseUseFactory.Use();
                uzytkownicyDataTable usersTable = new();
                uzytkownicyTableAdapter usersAdapter =
                    new()
                    {
                        Connection = dbUse.Connection,
                    };
                usersAdapter.FillById(usersTable, userId);
                // An empty table means no user has this id; the method shows a message and returns
                // without saving or logging.
                if (usersTable.Count == 0)
                {
                    MessageBox.Show("Nie można ustawić uprawnień dla nieistniejącego użytkownika", Application.Current.MainWindow.Title);
                    return;
                }

                KomIdentity.SetUserAndPassword(databaseProvider, usersTable[0], user, password);
                // The history is taken after the row is changed and before Update saves it; keep
                // this order.
                ActivityHistory activities = new ActivityHistory(usersTable[0]);
                usersAdapter.Update(usersTable[0]);

                // DatabaseReUseFactory wraps the same dbUse, so the activity is logged through the
                // use that saved the row.
                Activity activity = new(new DatabaseReUseFactory(dbUse));
                activity.LogActivity(EnumActivity.UzytkownicyModyfikacjaDanych, userId, activities);
            }
            catch (SqlException exc)
            {
                LogFile.Report(TraceEventType.Error, exc);
                MessageBox.Show(
                    TextDict.LanguageDict.GetText("txtDBErrorCont", exc.Message),
                    TextDict.LanguageDict.GetText("txtDBErrorHead", null),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                // A SqlException while loading, saving or logging ends the whole process with exit
                // code -1.
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Follows the same flow as UpdateUserPassword, but sets the name and role columns directly
        /// and takes the use factory instead of a provider.
        /// </summary>
        public static void UpdateUserPrivileges(IDatabaseUseFactory databaseUseFactory, int userId, string user, string privileges)
        {
            try
            {
                using (IDatabaseUse dbUse = databaseUseFactory.Use())
                {
                    uzytkownicyDataTable usersTable = new uzytkownicyDataTable();

                    uzytkownicyTableAdapter usersAdapter = new uzytkownicyTableAdapter();
                    usersAdapter.Connection = dbUse.Connection;
                    usersAdapter.FillById(usersTable, userId);
                    if (usersTable.Count == 0)
                    {
                        System.Windows.MessageBox.Show("Nie można ustawić uprawnień dla nieistniejącego użytkownika", System.Windows.Application.Current.MainWindow.Title);
                        return;
                    }

                    usersTable[0].Nazwa = user;
                    usersTable[0].Role = privileges;
                    ActivityHistory activities = new ActivityHistory(usersTable[0]);
                    usersAdapter.Update(usersTable[0]);

                    Activity activity = new Activity(new DatabaseReUseFactory(dbUse));
                    activity.LogActivity(
                        EnumActivity.UzytkownicyModyfikacjaDanych,
                        userId,
                        activities);
                }
            }
            catch (SqlException exc)
            {
                LogFile.Report(TraceEventType.Error, exc);
                MessageBox.Show(
                    TextDict.LanguageDict.GetText("txtDBError", exc.Message),
                    TextDict.LanguageDict.GetText("txtDBErrorHead", null),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                Environment.Exit(-1);
            }
        }
    }
}
