/*
 * Checks that the configured database can be used and reports each step through a string status.
 * Init runs the checks in a fixed order: optional lookup of the server by identifier, reaching the
 * server, multi-user mode, opening the database, user permissions and read-only state. The first
 * failure sets StatusDescription and a failure status and returns; otherwise the status becomes
 * RUNNING. Every real status change raises StatusChangedEvent with the old and new value, which
 * the system manager turns into a splash, a message box or the next step. As an IWindowStyle it
 * asks for a borderless, non-resizable window.
 */
using BridaZa.Database.Connection;
using BridaZa.ElementySystemu.Database;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Components;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Windows;
using Prism.Mvvm;
using System;
using System.Windows;

namespace BridaZa.Launcher.ViewModels
{
    public class ConnectionViewModel : BindableBase, IComponentViewModel, IComponentSplashViewModel, IWindowStyle
    {
        /// <summary>
        /// Status values that listeners compare as strings; the field starts at NOT_INITIALIZE, so
        /// the first Init always raises a change to INITIALIZING.
        /// </summary>
        public const string NOT_INITIALIZE = "notInitialize";
        public const string INITIALIZING = "initializing";
        public const string SERVER_NOT_FOUND = "serverNotFound";
        public const string DATABASE_CONNECT_ERROR = "databaseConnectError";
        public const string DATABASE_IN_SINGLE_MODE = "databaseInSingleMode";
        public const string RUNNING = "running";

        private readonly ISystemManager systemManager;
        private string status = NOT_INITIALIZE;
        private string statusDescription;

        public event EventHandler<StatusChangedEventArgs>? StatusChangedEvent;

        public string Status
        {
            get => status;
            set
            {
                // Assigning the current value raises nothing; because Init always passes through
                // INITIALIZING, a repeated run that fails the same way, say SERVER_NOT_FOUND to
                // INITIALIZING to SERVER_NOT_FOUND, still raises two events.
                if (string.Equals(status, value, StringComparison.Ordinal))
                {
                    return;
                }

                string oldStatus = status;
                if (SetProperty(ref status, value))
                {
                    // Handlers can run synchronously inside this call, so anything they read, such
                    // as StatusDescription, must be set before Status.
                    StatusChangedEvent?.Invoke(this, new StatusChangedEventArgs(oldStatus, value));
                }
            }
        }
        public string StatusDescription
        {
            get => statusDescription;
            private set
            {
                if (string.Equals(statusDescription, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref statusDescription, value);
            }
        }

        /// <summary>
        /// Read by the system manager to show this splash without a border or resize handles.
        /// </summary>
        public WindowStyle WindowStyle => WindowStyle.None;
        public ResizeMode ResizeMode => ResizeMode.NoResize;

        public ConnectionViewModel(ISystemManager sm)
        {
            this.systemManager = sm;
        }

        public void Init()
        {
            Status = INITIALIZING;

            // The cast requires the current configuration to be a BridaZaConfig; otherwise it
            // throws InvalidCastException.
            var serverFinder = ((BridaZaConfig)GlobalConfig.Current).ConnectionServerFinder;
            // A server lookup by identifier happens only when the configuration asks for it; a
            // failed lookup reports SERVER_NOT_FOUND without any connection attempt.
            if(serverFinder.IsConnectionByServerId)
            {
                StatusDescription = "Wyszukiwanie serwera {" + serverFinder.ServerId + "}.";
                serverFinder.FindServer();
                if(serverFinder.ServerNotFound)
                {
                    StatusDescription = "Serwer o identyfikatorze {" + serverFinder.ServerId + "} nie został znaleziony.";
                    Status = SERVER_NOT_FOUND;
                    return;
                }
            }

            StatusDescription = "Nawiązywanie połączenia z bazą danych.";

            var connectionStringFactory = BridaZa.Properties.Config.GlobalConfig.Current.ConnectionStringFactory;

            var cc = new ConnectionChecker(connectionStringFactory);

            //Sprawdz czy połączenie z serwerem jest możliwe
            bool checkServer = cc.CheckConnectionToServer();
            // The message differs for LocalDB, naming the instance, and for a network server; both
            // end with the connection checker's error text.
            if (checkServer == false)
            {
                //Connect errors
                if (connectionStringFactory.ConnectionProperties.LocalDB)
                {
                    StatusDescription = $"Nie można połączyć się z instancją serwera LocalDB: \"{connectionStringFactory.ConnectionProperties.Server}\"\n\nSpróbuj przywrócić ustawienia domyślne.\n\nError: {cc.ErrorMessage}";
                }
                else
                {
                    StatusDescription = $"Nie można nawiązać połączenia z serwerem: \n{connectionStringFactory.ConnectionProperties.Server}\n\n\nError: {cc.ErrorMessage}";
                }

                Status = SERVER_NOT_FOUND;
                return;
            }

            var isMultiUserMode = GlobalConfig.Current.DatabaseFacade.FunctionsWDB.IsMultiUserMode();
            // Checked before the database is opened, so a database held in single-user mode gets
            // its own status; no description is set, which leaves the earlier connecting text in
            // place.
            if (isMultiUserMode == false)
            {
                Status = DATABASE_IN_SINGLE_MODE;
                return;
            }


            //Sprawdz czy mozna nawiazac polaczenie z baza
            bool checkDB = cc.CheckConnectionToDatabase();
            // Open errors name the LocalDB file, or the database and server, followed by the
            // checker's error text.
            if (checkDB == false)
            {
                //Connect errors
                if (connectionStringFactory.ConnectionProperties.LocalDB)
                {
                    StatusDescription = $"Wystąpił błąd przy próbie otwarcia pliku bazy danych:\n{connectionStringFactory.ConnectionProperties.LocalDBFilename}\n\nError: {cc.ErrorMessage}";
                }
                else
                {
                    StatusDescription = $"Wystąpił błąd przy próbie otwarcia baza danych \"{connectionStringFactory.ConnectionProperties.DatabaseName}\" na serwerze \"{connectionStringFactory.ConnectionProperties.Server}\".\n\nError: {cc.ErrorMessage}";
                }

                Status = DATABASE_CONNECT_ERROR;
                return;
            }

            //Sprawdz czy uzywkonik ma wystarczajace uprawnienia do bazy
            if (GlobalConfig.Current.DatabaseFacade.ComplexFunctions.HasUserPermissions() == false)
            {
                // The login is read only to name it in the message.
                string serverIdentifier = GlobalConfig.Current.DatabaseFacade.ComplexFunctions.GetCurrentServerLogin();
                StatusDescription = "Użytkownik bazy danych '" + serverIdentifier + "' nie posiada odpowiednich praw do odczytu i zapisu w bazie.\n\nSkontaktuj się z administratorem systemu.";
                Status = DATABASE_CONNECT_ERROR;
                return;
            }
            //Sprawdz czy baza nie jest w trybie do odczytu
            if (GlobalConfig.Current.DatabaseFacade.ComplexFunctions.IsDatabaseReadOnly())
            {
                StatusDescription = "Baza danych jest w trybie do odczytu.\n\nSkontaktuj się z administratorem systemu.";
                Status = DATABASE_CONNECT_ERROR;
                return;
            }
            
            // Runs only after every check has passed, just before RUNNING is reported.
            LegacyDatabase.SetSqlServerOptionToOmmitId1000Jump(BridaZa.Properties.Config.GlobalConfig.Current.ConnectionStringFactory);

            Status = RUNNING;
        }
    }
}
