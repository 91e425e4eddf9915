/*
 * Keeps a per-client session row in the sesja table alive, and uses more sesja rows, tagged by
 * tabela and id, as edit locks on documents. CreateSession opens its own connection, picks a short
 * uid that no session row uses, and inserts that row. A timer then refreshes the expiry of every
 * row with that uid, and the connection's state changes switch the timer between a retry interval
 * and a normal interval. The lock methods need CreateSession to have run first, since without a
 * connection they answer Broken, or -1 when unlocking. CloseSession deletes this client's rows and
 * releases the connection, while LogChange passes compressed XML of saved data to the table
 * adapter's DataChanged query.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Timers;
using System.ComponentModel;
using System.Windows;
using DalbeBex.Resources.Lang.TextDict;
using System.Security.Principal;
using System.Threading;
using CSharpClasses.Common;

namespace BridaZa.ElementySystemu.KlasaPomocnicze
{
    #region Help Class
    /// <summary>
    /// Pairs a lock status with the user name read from the lock row; both values are set only by
    /// the constructor, and UserName is empty when no name is given.
    /// </summary>
    public class SessionDataStatus
    {
        public SessionDataStatusEnum Status { get; private set; }
        public string UserName { get; private set; }
        public SessionDataStatus(SessionDataStatusEnum status, string userName = "")
        {
            Status = status;
            UserName = userName;
        }
    }
    #endregion
    public partial class Session : INotifyPropertyChanged
    {
        /// <summary>
        /// Short id shared by this client's session row and all its lock rows; the keep-alive,
        /// unlock and close queries find the client's rows through it.
        /// </summary>
        private string uid;
        private SqlConnection _connection = null;
        private BridaZa.Stuff.Services.Configs.IConnectionConfigElement _config = null;
        /// <summary>
        /// Set when the connection reports Closed; the next successful keep-alive clears it and
        /// restores the normal update interval.
        /// </summary>
        private bool sessionIsReconnect = false;
        /// <summary>
        /// Drives the keep-alive; its Elapsed handler is attached only in CreateSession, and its
        /// interval is rewritten on every connection state change.
        /// </summary>
        private System.Timers.Timer timerForUpdate = null;
        private ElementySystemu.Authorization.AuthenticationViewModel _authenticationViewModel;
        /// <summary>
        /// Becomes true at the very start of CreateSession, even when that call then fails, and
        /// false in CloseSession.
        /// </summary>
        private bool isReady = false;
        private bool _isConnected = false;

        /// <summary>
        /// Only reads the connection settings and builds the timer; nothing runs until
        /// CreateSession attaches the handler and starts the timer.
        /// </summary>
        public Session(ElementySystemu.Authorization.AuthenticationViewModel authentication)
        {
            _authenticationViewModel = authentication;

            _config = Properties.Config.GlobalConfig.Current.ConnectionConfig;
            // ConnectTimeout is only the starting interval; System.Timers.Timer rejects an
            // interval that is not positive, so a zero setting throws here.
            timerForUpdate = new System.Timers.Timer() { Interval = _config.ConnectTimeout };
        }

        public BridaZa.ElementySystemu.Authorization.AuthenticationViewModel UserAuthenticationViewModel
        {
            get { return _authenticationViewModel; }
        }

        #region Notify
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name and does nothing when there are no
        /// subscribers.
        /// </summary>
        private void NotifyPropertyChanged(String PropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }
        #endregion

        /// <summary>
        /// Stops the timer, picks the interval for the new state, and starts the timer again, so
        /// every state change also restarts the countdown.
        /// </summary>
        private void connection_StateChange(object sender, StateChangeEventArgs e)
        {
            timerForUpdate.Stop();

            switch (e.CurrentState)
            {
                case ConnectionState.Closed:
                    IsConnected = false;
                    sessionIsReconnect = true;
                    // The retry value is used as milliseconds, while the update value below is in
                    // seconds; for example, an update setting of 30 gives 30000 ms.
                    timerForUpdate.Interval = _config.DbConnectSessionTimeToRetry;

                    break;
                case ConnectionState.Open:
                    // Other states, such as Connecting, keep the current interval but still
                    // restart the timer.
                    IsConnected = true;
                    timerForUpdate.Interval = _config.DbConnectSessionTimeUpdate * 1000;
                    break;
            }
            timerForUpdate.Start();
        }

        /// <summary>
        /// Notifies listeners only when the value really changes.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            private set
            {
                if (_isConnected == value)
                    return;

                _isConnected = value;
                NotifyPropertyChanged("IsConnected");
            }
        }


        /// <summary>
        /// Returns OK only after the connection is open, a unique uid is found and the session row
        /// is inserted; every other path returns a specific failure state.
        /// </summary>
        public SessionReturnState CreateSession()
        {
            isReady = true;
            // A previous session is fully closed first, which deletes its rows and disposes its
            // connection.
            if (_connection != null)
                CloseSession();//zamknij jak bylo otwarte.

            // Removing the handler before adding it leaves exactly one subscription, however many
            // times CreateSession runs.
            timerForUpdate.Elapsed -= timerForUpdate_Elapsed;
            timerForUpdate.Elapsed += timerForUpdate_Elapsed;

            // No connection is made for an unauthenticated user, but isInit already reports true
            // at this point.
            if (_authenticationViewModel.IsAuthenticated  == false)
            {
                MessageBox.Show("Użytkownik nie jest zalogowany i nie można utworzyć sesji.\n\nEdycja dokumentów jest nie dostępna!", "Sesja", MessageBoxButton.OK, MessageBoxImage.Warning);
                return SessionReturnState.IsNotAuthenticated;
            }

            string connectionString = Properties.Config.GlobalConfig.Current.ConnectionStringFactory.GetConnectionString(BridaZa.Database.Connection.ConnectionStringType.Session);
            _connection = new SqlConnection(connectionString);
            // Subscribing before Open lets the opening transition set IsConnected and the update
            // interval.
            _connection.StateChange += connection_StateChange;

            try
            {
                _connection.Open();

                // Draws up to 100 candidate ids; a candidate is retried when a session row (tabela
                // and id both NULL) already has it or when the insert affects no rows.
                int attempts = 0;
                while (true)
                {
                    attempts++;
                    // The first group of a GUID's text is its first 8 hex digits, for example
                    // "3f2a9c1e" from "3f2a9c1e-...".
                    uid = Guid.NewGuid().ToString().Split('-')[0];//tylko skrótowa wersja.

                    if (new SqlCommand("SELECT * FROM sesja WHERE uid = '" + uid + "' AND tabela IS NULL AND id IS NULL", _connection).ExecuteScalar() == null)
                    {
                        // The expiry is computed on the server as now plus one update period; the
                        // user name goes in as the @user parameter.
                        SqlCommand cmd = new SqlCommand("INSERT INTO sesja (uid, rf_uzytkownicy, utworzono, aktualizacja, waznosc, user_name) VALUES ('" + uid + "', '" + UserAuthenticationViewModel.UserPrincipal.Identity.Id + "', GETDATE(), GETDATE(), " + ExpiriedTime() + ", @user)", _connection);
                        cmd.Parameters.AddWithValue("@user", GetUserDetailName());

                        if (cmd.ExecuteNonQuery() > 0)
                            break;
                    }

                    if (attempts >= 100)
                        return SessionReturnState.NotCreateSessionId;
                }
            }
            catch (Exception) 
            {
                // Any failure while opening or inserting ends here; _connection stays assigned and
                // subscribed to StateChange.
                return SessionReturnState.ErrorSessionCreate;
            }

            // The Open transition has already started the timer through connection_StateChange;
            // this keeps it running.
            timerForUpdate.Start();
            return SessionReturnState.OK;
        }

        /// <summary>
        /// Keep-alive: renews aktualizacja and waznosc on every row with this uid, so the session
        /// row and all of this client's locks are extended together. The lock methods also call it
        /// directly, with null arguments, before they read lock state.
        /// </summary>
        private void timerForUpdate_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_connection == null)
                return;
            // Stopping during the work keeps a slow query from overlapping the next tick.
            timerForUpdate.Stop();
            try
            {
                if (_connection.State == ConnectionState.Closed)
                    _connection.Open();

                // Zero rows updated means the session row is gone, for example removed by another
                // client's purge of expired rows; the user is then logged out, and the timer is
                // not restarted because the method returns first.
                if (new SqlCommand("UPDATE sesja SET aktualizacja=GETDATE(), waznosc=" + ExpiriedTime() + "  WHERE uid='" + uid + "'", _connection).ExecuteNonQuery() == 0)
                {
                    MessageBox.Show("Utraciłeś połączenie z serwerem. Nie udało się go wznowić. Twoje dokumenty nie zostaną zapisane i zostaniesz wylogowany.");
                    DisposeConnectionEvent();
                    UserAuthenticationViewModel.Logout();
                    return;
                }

                // After a reconnect, the timer goes back from the retry interval to the normal
                // one, for example 30 seconds becomes 30000 ms.
                if (sessionIsReconnect)
                {
                    sessionIsReconnect = false;
                    timerForUpdate.Interval = (_config.DbConnectSessionTimeUpdate * 1000);
                }
            }
            catch (SqlException)
            {
                // On an SQL error the timer still restarts below, so the update is retried at the
                // current interval.
                Console.WriteLine("Session - wystąpił błąd przy update... Prawdopodobnie brak połączenia.");
            }
            timerForUpdate.Start();
        }

        /// <summary>
        /// Returns SQL text, not a value, so the expiry is evaluated on the server; an update
        /// setting of 30 yields "DATEADD(SECOND, 30, GetDate())", one refresh period ahead.
        /// </summary>
        private string ExpiriedTime()
        {
            return "DATEADD(SECOND, " + this._config.DbConnectSessionTimeUpdate.ToString() + ", GetDate())";
        }

        /// <summary>
        /// With no connection this only resets the flags and timer and detaches the handlers;
        /// otherwise it clears this client's rows before closing.
        /// </summary>
        public void CloseSession()
        {
            isReady = false;
            IsConnected = false;
            timerForUpdate.Stop();

            if (_connection != null)
            {
                try
                {
                    new SqlCommand("UPDATE sesja SET is_activity = 0 WHERE uid='" + uid + "'", _connection).ExecuteNonQuery();
                    // Besides this client's rows, the OR clause also removes rows of any client
                    // whose expiry passed more than 5 minutes ago.
                    new SqlCommand("DELETE FROM sesja WHERE uid = '" + uid + "' OR DATEADD(mi, 5, waznosc) <  GETDATE()", _connection).ExecuteNonQuery();
                    /////// to jest ważne aby dokument mogli odblokować inni użytkownicy po zakończeniu otwartej sesji.
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Session: Błąd połączenia..." + e.ToString());
                }

                try
                {
                    // Close raises StateChange with Closed, which restarts the timer;
                    // DisposeConnectionEvent then detaches Elapsed, so those ticks do nothing.
                    _connection.Close();
                }
                catch (SqlException)
                {
                    Console.WriteLine("Session._connection.Close() - Exception");
                }
            }
            DisposeConnectionEvent();
        }

        /// <summary>
        /// Returns null when there is no view model or no name; otherwise returns the name passed
        /// through SubStringSTAAD with 0 and 50, which is stored as user_name.
        /// </summary>
        private string GetUserDetailName()
        {
            BridaZa.ElementySystemu.Authorization.AuthenticationViewModel viewModel = UserAuthenticationViewModel;
            if (viewModel == null)
                return null;
            string userName = viewModel.UserFirstSurNameLogin;
            if (userName == null)
                return null;
            return CSharpClasses.Common.UniversalFunctions.SubStringSTAAD(userName, 0, 50);
        }

        /// <summary>
        /// Reflects isReady: true from the start of CreateSession until CloseSession, whatever
        /// CreateSession returned.
        /// </summary>
        public bool isInit
        {
            get { return isReady; }
        }

        #region Database object
        /// <summary>
        /// Clears every SqlClient connection pool in the process, not just this connection's pool.
        /// StateChange is detached before Dispose so that disposing cannot run the state handler,
        /// and _connection is set to null so that later lock calls return Broken.
        /// </summary>
        private void DisposeConnectionEvent()
        {
            SqlConnection.ClearAllPools();
            timerForUpdate.Elapsed -= timerForUpdate_Elapsed;

            if (_connection != null)
            {
                _connection.StateChange -= connection_StateChange;
                _connection.Dispose();
                _connection = null;
            }
        }
        #endregion

        /// <summary>
        /// Returns Opened when this call takes the lock, Open when this session already holds it
        /// (its expiry is extended), and otherwise Busy, Deleted, Free or Broken as found; a
        /// negative id returns Free without touching the database.
        /// </summary>
        public SessionDataStatus CheckDocumentAndBlockIt(int id, SessionDocumentType type)
        {
            if (_connection == null)
                return new SessionDataStatus(SessionDataStatusEnum.Broken);
            
            if (id < 0)
                return new SessionDataStatus(SessionDataStatusEnum.Free);

            // Refreshing first extends this client's own rows, so the purge below cannot delete a
            // lock this session still holds.
            timerForUpdate_Elapsed(null, null);

            #region Programowe wycięcie zaległych czasowo badań.
            try
            {
                // Removes an expired lock on this document from any client; errors are ignored so
                // the check still runs.
                new SqlCommand("DELETE FROM sesja WHERE tabela='" + GetSessionTableName(type) + "' AND id=" + id + " AND waznosc < GETDATE()", _connection).ExecuteScalar();
            }
            catch { }
            #endregion

            // Check and insert are separate statements; the insert itself skips a lock taken
            // meanwhile by another client.
            SessionDataStatus documentState = CheckDocumentIsState(id, type);
            switch (documentState.Status)
            {
                case SessionDataStatusEnum.Free:
                    try
                    {
                        // The NOT EXISTS check under UPDLOCK and HOLDLOCK stops a second lock row
                        // on the same tabela and id from being inserted.
                        using (SqlCommand cmd = new SqlCommand("INSERT INTO sesja (uid, rf_uzytkownicy, id, tabela, utworzono, aktualizacja, waznosc, user_name) SELECT '" + uid + "', '" + UserAuthenticationViewModel.UserPrincipal.Identity.Id + "', " + id + ", '" + GetSessionTableName(type) + "',  GETDATE(), GETDATE(), " + ExpiriedTime() + ", @user WHERE NOT EXISTS (SELECT 1 FROM sesja WITH (UPDLOCK, HOLDLOCK) WHERE tabela = @tabela AND id = @id)", _connection))
                        {
                            cmd.Parameters.AddWithValue("@user", GetUserDetailName());
                            cmd.Parameters.AddWithValue("@tabela", GetSessionTableName(type));
                            cmd.Parameters.AddWithValue("@id", id);
                            if (cmd.ExecuteNonQuery() == 0)
                                return new SessionDataStatus(SessionDataStatusEnum.Busy);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while locking shows a message and reports Broken rather than
                        // letting the document open for editing.
                        MessageBox.Show("Wystąpił błąd podczas próby zablokowania dokumentu.\nDokument nie zostanie otwarty do edycji." + e.Message, "Blokowanie Dokumentu", MessageBoxButton.OK, MessageBoxImage.Error);
                        return new SessionDataStatus(SessionDataStatusEnum.Broken);
                    }
                    // Opened, unlike Open, means the lock was created by this call; it carries
                    // this user's name.
                    return new SessionDataStatus(SessionDataStatusEnum.Opened, GetUserDetailName());
                case SessionDataStatusEnum.Open:
                    // Only this session's own lock row on the document is extended; the returned
                    // Open status has an empty user name.
                    using (SqlCommand cmd = new SqlCommand("UPDATE sesja SET aktualizacja=GETDATE(), waznosc=" + ExpiriedTime() + " WHERE tabela='" + GetSessionTableName(type) + "' AND id=" + id + " AND uid='" + uid + "'", _connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    return new SessionDataStatus( SessionDataStatusEnum.Open);
                // Busy, Deleted and Broken come back as CheckDocumentIsState returned them,
                // including the lock holder's name.
                default:
                    return documentState;

            }
        }

        /// <summary>
        /// Maps a document type to the table queried for its row and hidden flag; an unsupported
        /// type throws.
        /// </summary>
        private string GetTableName(SessionDocumentType type)
        {
            switch (type)
            {
                case SessionDocumentType.Badanie:
                    return "badania";
                case SessionDocumentType.Pacjenci:
                    return "pacjenci";
                case SessionDocumentType.Settings:
                    return "settings";
                case SessionDocumentType.HasPlanTerapii:
                    return "planTerapi";
                case SessionDocumentType.Uzytkownicy:
                    return "uzytkownicy";
                default: throw new Exception("Parametr " + type + " nie jest obsługiwany przez sesję.");
            }
        }


        /// <summary>
        /// Maps a document type to the tag stored in sesja.tabela, for example Badanie to "STUDY";
        /// therapy-plan locks use "THERAPY" and so stay separate from study locks on the same id.
        /// </summary>
        private string GetSessionTableName(SessionDocumentType type)
        {
            switch (type)
            {
                case SessionDocumentType.Badanie:
                    return "STUDY";
                case SessionDocumentType.Pacjenci:
                    return "PATIENT";
                case SessionDocumentType.Settings:
                    return "SETTINGS";
                case SessionDocumentType.HasPlanTerapii:
                    return "THERAPY";
                case SessionDocumentType.Uzytkownicy:
                    return "USERS";
                default: throw new Exception("Parametr " + type + " nie jest obsługiwany przez sesję.");
            }
        }

        /// <summary>
        /// Refreshes this client's rows, then joins the document row to any lock row with its tag.
        /// A hidden document gives Deleted; a lock with this uid gives Open, a lock with another
        /// uid gives Busy with the holder's name, and no lock gives Free.
        /// </summary>
        public SessionDataStatus CheckDocumentIsState(int id, SessionDocumentType type)
        {
            if (_connection == null)
                return new SessionDataStatus(SessionDataStatusEnum.Broken);
            if (id < 0)
                return new SessionDataStatus(SessionDataStatusEnum.Free);

            timerForUpdate_Elapsed(null, null);

            string query = null;
            // A therapy plan has no table of its own here: it is looked up by study id in the
            // study table but locked under its own tag.
            if(type == SessionDocumentType.HasPlanTerapii)
                query = "SELECT hidden, s.uid, s.user_name FROM " + GetTableName(SessionDocumentType.Badanie) + " b LEFT JOIN sesja s ON b.id = s.id AND s.tabela = '" + GetSessionTableName(type) + "' WHERE b.id=" + id;
            else
                query = "SELECT hidden, s.uid, s.user_name FROM " + GetTableName(type) + " b LEFT JOIN sesja s ON b.id = s.id AND s.tabela = '" + GetSessionTableName(type) + "' WHERE b.id=" + id;
            
            SqlCommand cmd = new SqlCommand(query, _connection);
            using (SqlDataReader returnReader = cmd.ExecuteReader())
            {
                // No row, for example a missing document, falls through
                // to Free.
                if (returnReader.Read())
                {
                    if (returnReader.GetBoolean(0) == true)
                        return new SessionDataStatus(SessionDataStatusEnum.Deleted);

                    // With no lock row, the LEFT JOIN yields NULL; DBNull converts to an empty
                    // string, and a length of 0 means unlocked.
                    string s_uid = returnReader.GetValue(1).ToString();
                    if (s_uid.Length > 0)
                    {
                        // Only the first row read decides the result, even if several lock rows
                        // join the document.
                        if (this.uid == s_uid)
                            return new SessionDataStatus(SessionDataStatusEnum.Open, returnReader["user_name"].ToString());

                        return new SessionDataStatus(SessionDataStatusEnum.Busy, returnReader["user_name"].ToString());
                    }
                }

            }
            return new SessionDataStatus(SessionDataStatusEnum.Free);

        }

        /// <summary>
        /// Deletes only this session's lock on the document and returns the number of rows deleted
        /// (0 when none was held); it returns -1 with no connection or on any error.
        /// </summary>
        public int UnBlockStudy(int id, SessionDocumentType type)
        {
            try
            {
                if (_connection != null)
                    return new SqlCommand("DELETE FROM sesja WHERE id=" + id + " AND tabela='" + GetSessionTableName(type) + "' AND uid='" + uid + "'", _connection).ExecuteNonQuery();
            }
            catch (Exception) { }
            return -1;
        }

        /// <summary>
        /// History data is built only when the current principal is a KomPrincipal and history is
        /// on; missing Settings counts as on. Otherwise DataChanged still runs with an empty
        /// string. An unsupported type throws before DataChanged, and the message box catches it.
        /// </summary>
        public void LogChange(int docId, SessionDocumentType docType, DataRow dataRow)
        {
            try
            {
                string save_data = "";
                Authorization.KomPrincipal principal = Thread.CurrentPrincipal as Authorization.KomPrincipal;
                if (principal != null)
                {
                    if (principal.Identity.Settings == null || principal.Identity.Settings.GetValue<bool>("HistorySave") == true)
                    {
                        switch (docType)
                        {
                            // For studies the whole DataSet behind the row is saved; for patients
                            // and users only the row itself.
                            case SessionDocumentType.Badanie: save_data = CreateStringFromDataSet(dataRow.Table.DataSet); break;
                            case SessionDocumentType.Pacjenci:
                            case SessionDocumentType.Uzytkownicy:
                                save_data = CreateStringFromRow(dataRow); break;

                            default: throw new Exception("Nie obsługiwany parametr " + docType.ToString() + ". ");                            
                        }
                        // Length counts characters of the compressed string.
                        Console.WriteLine("Session:RegisterChange -> Skompresowano dane do wielkości: " + save_data.Length + " Bajtów.");
                    }
                }
                BridaZa.bridazaDataSetTableAdapters.QueriesTableAdapter queries = new bridazaDataSetTableAdapters.QueriesTableAdapter();
                queries.DataChanged(uid, docId, docType.ToString(), save_data);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, LanguageDict.GetText("txtHistoryTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The row must be Unchanged, that is, holding accepted values. It is copied into a
        /// schema-only clone of its table, because a table can belong to one DataSet only, and the
        /// original row and table stay as they are.
        /// </summary>
        private string CreateStringFromRow(DataRow row)
        {
            if (row.RowState != DataRowState.Unchanged) throw new Exception("Zapis historii zmian możliwy jest tylko dla DataRow == " + DataRowState.Unchanged.ToString());

            DataTable temp = new DataTable();
            temp = row.Table.Clone();
            DataRow newRow = temp.NewRow();
            newRow.ItemArray = (object[])row.ItemArray.Clone();
            temp.Rows.Add(newRow);

            DataSet history = new DataSet() { Tables = { temp } };
            return history.GetXml().Compress();
        }
        /// <summary>
        /// Any pending change in any table writes each row's state to the console and throws;
        /// otherwise the whole DataSet is written as XML and compressed.
        /// </summary>
        private string CreateStringFromDataSet(DataSet ds)
        {
            if (ds.HasChanges())
            {
                Console.WriteLine("#############################################");
                Console.WriteLine("Baza posiada zmiany, których być nie powinno.");
                foreach (DataTable t in ds.Tables)
                    foreach (DataRow r in t.Rows)
                        Console.WriteLine("   Stan wiersza w tabeli: " + t.TableName + "::" + r.RowState);

                throw new Exception("Zapis historii zmian możliwy jest tylko wtedy gdy, DataSet nie posiada żadnych modyfikacji.");
            }
            return ds.GetXml().Compress();
        }
    }
}
