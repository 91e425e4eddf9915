/*
 * Keeps document locks as rows of the sesja table, each keyed by tabela (the caller's document
 * type) and id, owned by this session's uid and live until waznosc. CheckDocumentIsState reads the
 * live lock. CheckDocumentAndBlockIt clears an expired lock, reads the state through
 * CheckDocumentIsState, then inserts or extends this session's row. DocumentBlock runs the
 * caller's open callback only when that succeeds. UnBlockStudy removes this session's own lock.
 * ListActiveUserSessions reads the base session rows, where tabela and id are NULL. With no
 * connection, each member answers Broken, -1 or an empty list instead of querying.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Activity;
using BridaZa.Stuff.Services.Primitive;
using StuffSession = BridaZa.Stuff.Services.Session;
using DataStatus = BridaZa.ElementySystemu.Session.SessionDataStatus;

namespace BridaZa.ElementySystemu.KlasaPomocnicze
{
    /// <summary>
    /// The session as the modules ask for it (ISessionService): documents are named by the lock name the
    /// caller gives (a table name such as "pacjenci", "badania"), each lock a row of the sesja table under this
    /// session's uid, as the rows the older calls above write; every value a parameter.
    /// </summary>
    public partial class Session : ISessionService
    {
        /// <summary>
        /// Each read builds a new activity object over the global database facade's factory;
        /// nothing is cached.
        /// </summary>
        public IActivity Activity => new Database.Activity(Properties.Config.GlobalConfig.Current.DatabaseFacade.DatabaseUseFactory);

        public IBridaZaPrincipal Principal => UserAuthenticationViewModel.UserPrincipal;

        /// <summary>
        /// The cast through int maps the two enums by numeric value, so their members must keep the
        /// same numbers.
        /// </summary>
        StuffSession.SessionReturnState ISessionService.CreateSession() => (StuffSession.SessionReturnState)(int)CreateSession();

        public void DeactiveSession() => CloseSession();

        public ISessionDataStatus CheckDocumentIsState(long id, string documentType)
        {
            if (_connection == null)
                return new DataStatus(StuffSession.SessionDataStatusEnum.Broken);
            // A negative id is reported Free without touching the table, so no lock is read or
            // taken for it.
            if (id < 0)
                return new DataStatus(StuffSession.SessionDataStatusEnum.Free);

            // Rows past waznosc are ignored even while they still exist; the expiry is compared on
            // the database server's clock.
            using var cmd = new SqlCommand("SELECT uid, user_name FROM sesja WHERE tabela = @tabela AND id = @id AND waznosc >= GETDATE()", _connection);
            cmd.Parameters.AddWithValue("@tabela", documentType);
            cmd.Parameters.AddWithValue("@id", id);
            using SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                string userName = reader["user_name"].ToString();
                // The same live row gives Open when it belongs to this session and Busy when it
                // belongs to another; both carry the holder's user name.
                return reader["uid"].ToString() == uid
                    ? new DataStatus(StuffSession.SessionDataStatusEnum.Open, userName)
                    : new DataStatus(StuffSession.SessionDataStatusEnum.Busy, userName);
            }
            return new DataStatus(StuffSession.SessionDataStatusEnum.Free);
        }

        /// <summary>Locks the document for this session when it is free (a stale lock of another session is dropped first).</summary>
        public ISessionDataStatus CheckDocumentAndBlockIt(long id, string documentType, bool noLogActivity = false)
        {
            if (_connection == null)
                return new DataStatus(StuffSession.SessionDataStatusEnum.Broken);
            if (id < 0)
                return new DataStatus(StuffSession.SessionDataStatusEnum.Free);

            // Only an expired row for this document is deleted, whichever session wrote it, so an
            // abandoned lock stops blocking once its time runs out.
            using (var delete = new SqlCommand("DELETE FROM sesja WHERE tabela = @tabela AND id = @id AND waznosc < GETDATE()", _connection))
            {
                delete.Parameters.AddWithValue("@tabela", documentType);
                delete.Parameters.AddWithValue("@id", id);
                delete.ExecuteNonQuery();
            }
            ISessionDataStatus state = CheckDocumentIsState(id, documentType);
            // Busy (another session's live lock) and Broken come back unchanged; only Free and
            // Open go on to write.
            if (state.Status != StuffSession.SessionDataStatusEnum.Free && state.Status != StuffSession.SessionDataStatusEnum.Open)
                return state;

            // Free inserts a new row. UPDLOCK and HOLDLOCK inside NOT EXISTS keep the check and
            // the insert in one locked statement, so two sessions racing can't both insert. Open
            // only pushes this session's row forward. waznosc becomes now plus
            // DbConnectSessionTimeUpdate seconds; with 300, the lock lives five minutes past the
            // call.
            string sql = state.Status == StuffSession.SessionDataStatusEnum.Free
                ? "INSERT INTO sesja (uid, rf_uzytkownicy, id, tabela, utworzono, aktualizacja, waznosc, user_name) SELECT @uid, @user, @id, @tabela, GETDATE(), GETDATE(), DATEADD(SECOND, @update, GETDATE()), @userName WHERE NOT EXISTS (SELECT 1 FROM sesja WITH (UPDLOCK, HOLDLOCK) WHERE tabela = @tabela AND id = @id)"
                : "UPDATE sesja SET aktualizacja = GETDATE(), waznosc = DATEADD(SECOND, @update, GETDATE()) WHERE tabela = @tabela AND id = @id AND uid = @uid";
            using (var cmd = new SqlCommand(sql, _connection))
            {
                cmd.Parameters.AddWithValue("@uid", uid);
                cmd.Parameters.AddWithValue("@user", UserAuthenticationViewModel.UserPrincipal.Identity.Id);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@tabela", documentType);
                cmd.Parameters.AddWithValue("@update", _config.DbConnectSessionTimeUpdate);
                // A null name is sent as DBNull, because a parameter whose value is null is
                // treated as not supplied.
                cmd.Parameters.AddWithValue("@userName", (object)GetUserDetailName() ?? DBNull.Value);
                // The insert skips a lock another session took since the check above.
                if (cmd.ExecuteNonQuery() == 0 && state.Status == StuffSession.SessionDataStatusEnum.Free)
                    return new DataStatus(StuffSession.SessionDataStatusEnum.Busy);
            }
            // An existing own lock keeps its Open status; only its times were extended.
            if (state.Status == StuffSession.SessionDataStatusEnum.Open)
                return state;
            // A lock this call created is reported as Opened, not Open, so callers can tell a
            // fresh lock from one the session already held.
            return new DataStatus(StuffSession.SessionDataStatusEnum.Opened, GetUserDetailName());
        }

        /// <summary>
        /// Locks the document and opens it; a document locked by another user, deleted or out of reach of the
        /// session is not opened and the window tells why.
        /// </summary>
        public async void DocumentBlock(IDockWindowWithInnerWindow idwc, long id, string documentType, Func<Task> open,
            string openDocumentName, int formOfDocumentName, bool noLogActivity = false, bool isEdited = false)
        {
            ISessionDataStatus state = CheckDocumentAndBlockIt(id, documentType, noLogActivity);
            // Free, Open and Opened all open the document; any other status, such as Busy or
            // Broken, only shows the state's message titled with the document name.
            switch (state.Status)
            {
                case StuffSession.SessionDataStatusEnum.Free:
                case StuffSession.SessionDataStatusEnum.Open:
                case StuffSession.SessionDataStatusEnum.Opened:
                    // The method is async void, so the caller can't await the opening; an
                    // exception from open goes to the synchronization context.
                    await open();
                    break;
                default:
                    idwc.ShowMessageBox(openDocumentName, state.GetMessage(openDocumentName), System.Windows.MessageBoxButton.OK);
                    break;
            }
        }

        /// <summary>
        /// Returns the number of rows deleted: 1 when this session's lock went, 0 when there was
        /// none for this uid, and -1 with no connection or on a SQL error.
        /// </summary>
        public int UnBlockStudy(long id, string documentType)
        {
            try
            {
                if (_connection == null)
                    return -1;
                // The uid condition leaves another session's lock on the same document untouched.
                using var cmd = new SqlCommand("DELETE FROM sesja WHERE id = @id AND tabela = @tabela AND uid = @uid", _connection);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@tabela", documentType);
                cmd.Parameters.AddWithValue("@uid", uid);
                return cmd.ExecuteNonQuery();
            }
            catch (SqlException)
            {
                // Only SqlException is turned into -1; other exceptions reach the caller.
                return -1;
            }
        }

        /// <summary>The users with a live session (their sessions' base rows), this session left out when asked.</summary>
        public List<string> ListActiveUserSessions(bool skipCurrentSession)
        {
            var users = new List<string>();
            if (_connection == null)
                return users;
            // DISTINCT lists a user with several live sessions once; only base rows still within
            // waznosc count.
            using var cmd = new SqlCommand("SELECT DISTINCT user_name FROM sesja WHERE tabela IS NULL AND id IS NULL AND waznosc >= GETDATE()"
                + (skipCurrentSession ? " AND uid <> @uid" : string.Empty), _connection);
            // The parameter is added even when the filter is off. A null uid with the filter on
            // matches no row, because uid <> NULL is never true, so the list comes back empty.
            cmd.Parameters.AddWithValue("@uid", (object)uid ?? DBNull.Value);
            using SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
                users.Add(reader["user_name"].ToString());
            return users;
        }
    }
}
