using BridaZa.Stuff.Providers.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace BridaZa.Database.Functions
{
    /// <summary>
    /// Funkcje operujące na poziomie SQLa na wszystkich bazach. Co więcej, nie potrzebujemy żadnych informacji płynących z aplikacji
    /// żeby użyć funkcji (czyli nie potrzebny IAppController) -- mamy jedynie Connection i Transaction.
    /// </summary>
    public static class DatabaseRawFunctions
    {
        /// <summary>
        /// Get number that corresponds to database version.
        /// </summary>
        /// <param name="cp">An object containing the SQL connection and an optional transaction information.</param>
        /// <returns>Database version.</returns>
        public static int GetDatabaseVersion(IConnectionParameters cp)
        {
            // OBJECT_ID gives an int only when the options table exists and DBNull otherwise, so a
            // database without that table is treated as version 0 rather than failing on the next
            // query.
            if (new SqlCommand("SELECT OBJECT_ID('options', 'U')", cp.Connection, cp.Transaction).ExecuteScalar() is int)
            {
                // A missing DB_VERSION row, or a value ScalarToInt turns into null, also reads as
                // version 0.
                return Common.DatabaseUtils.ScalarToInt(new SqlCommand("SELECT value FROM options WHERE id = 'DB_VERSION'", cp.Connection, cp.Transaction).ExecuteScalar()) ?? 0;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the highest document version across the three document tables, or -1 when all
        /// three are empty. All three tables must exist for the queries to succeed.
        /// </summary>
        public static int GetMaxDocumentVersion(IConnectionParameters cp)
        {
            int result = -1;

            // MAX over an empty table returns NULL, which arrives as DBNull and fails the int
            // pattern, so that table is skipped and -1 stays as the floor.
            if (new SqlCommand("SELECT MAX(badanie_wersja) FROM badania", cp.Connection, cp.Transaction).ExecuteScalar() is int v1)
                result = Math.Max(result, v1);

            if (new SqlCommand("SELECT MAX(document_version) FROM document", cp.Connection, cp.Transaction).ExecuteScalar() is int v2)
                result = Math.Max(result, v2);

            if (new SqlCommand("SELECT MAX(CardVersion) FROM karta_main", cp.Connection, cp.Transaction).ExecuteScalar() is int v3)
                result = Math.Max(result, v3);

            return result;
        }

        /// <summary>
        /// Checks whether the database contains any tables.
        /// </summary>
        /// <param name="cp">An object containing the SQL connection and an optional transaction information.</param>
        /// <returns>True if database is empty, false otherwise.</returns>
        public static bool IsDatabaseEmpty(IConnectionParameters cp)
        {
            // Zwraca liczbę tabel w bazie danych. Działa w tej samej transakcji w której pracowaliśmy.
            int count = (int)new SqlCommand($"SELECT count(*) FROM INFORMATION_SCHEMA.TABLES", cp.Connection, cp.Transaction).ExecuteScalar();
            // Counts views as well as base tables, since INFORMATION_SCHEMA.TABLES lists both, so
            // a database holding only views is not reported as empty.
            return count == 0;
        }

        /// <summary>
        /// Checks whether the database is read only.
        /// NOTE: Unlike non-raw IDatabaseProvider.IsDatabaseReadOnly which determines read-only status of current database,
        /// this variant takes connection to a specific database, ie. the database is not based on current @@SPID but on the connection string.
        /// </summary>
        /// <param name="connection">An SQL connection.</param>
        /// <returns>True if database is read only, false otherwise.</returns>
        /// <exception cref="Exception">Thrown when database 'Updateability' property has unexpected value.</exception>
        public static bool IsDatabaseReadOnly(SqlConnection connection)
        {
            var cmd = new SqlCommand("SELECT DATABASEPROPERTYEX(@DBNAME, 'Updateability'); ", connection);
            cmd.Parameters.AddWithValue("@DBNAME", connection.Database);
            var result = cmd.ExecuteScalar() as string;
            // Comparison ignores case. A NULL result, for example for an unknown database name,
            // matches neither branch and throws.
            if (string.Equals(result, "READ_ONLY", StringComparison.OrdinalIgnoreCase))
                return true;
            else if (string.Equals(result, "READ_WRITE", StringComparison.OrdinalIgnoreCase))
                return false;
            else
                throw new Exception("Error while reading database 'Updateability' property.");
        }

        /// <summary>
        /// Information about whether a set of databases can be accessed by multiple users simultaneously.
        /// </summary>
        public enum UserAccessMode
        {
            /// <summary>
            /// Access by multiple users simultaneously.
            /// </summary>
            MULTI_USER,

            /// <summary>
            /// Access by only one user at a time.
            /// </summary>
            SINGLE_USER
        }

        /// <summary>
        /// Sets a user access mode for a specified database. Requires opened connection with an active database.
        /// </summary>
        /// <param name="connection">An SQL connection with an active database.</param>
        /// <param name="mode">Information about whether a set of databases can be accessed by multiple users simultaneously.</param>
        /// <exception cref="ArgumentException">Thrown when invalid connection to a database passed.</exception>
        public static void SetUserAccessMode(SqlConnection connection, UserAccessMode mode)
        {
            // ALTER DATABASE needs the target name from the connection, and switching master's
            // access mode is refused here, so an empty name or master throws before any SQL runs.
            if (string.IsNullOrEmpty(connection.Database) || string.Equals(connection.Database, "master", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("SetMultiUserMode requires opened connection with an active database (czyli ta funkcja wymaga połączenia z bazą, bo przełączanie user access tego wymaga).");

            // Przed przełączeniem na SINGLE_USER czyścimy pulę połączeń, a ROLLBACK IMMEDIATE zamyka pozostałe połączenia.
            if (mode == UserAccessMode.SINGLE_USER)
                SqlConnection.ClearPool(connection);

            // Brackets in the name are doubled so it stays one identifier, e.g. "a]b" becomes
            // [a]]b]. The enum member names are written into the SQL as they stand, so they must
            // match the T-SQL keywords. ROLLBACK IMMEDIATE rolls back other sessions' open
            // transactions instead of waiting for them.
            var cmd = new SqlCommand($"ALTER DATABASE [{connection.Database.Replace("]", "]]")}] SET {mode} WITH ROLLBACK IMMEDIATE", connection);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Checks whether the user have correct role assigned to himself.
        /// </summary>
        /// <param name="connection">An SQL connection.</param>
        /// <returns>True if user can perform necessary operations on the database.</returns>
        public static bool HasUserPermissions(SqlConnection connection)
        {
            // fn_my_permissions lists each database permission held once, so a count of 4 means
            // all of SELECT, INSERT, UPDATE and DELETE are held. Any fewer returns false.
            var cmd = new SqlCommand("SELECT COUNT(*) FROM fn_my_permissions(NULL, 'database') WHERE permission_name IN ('SELECT', 'INSERT', 'UPDATE', 'DELETE')", connection);
            var result = (int)cmd.ExecuteScalar();
            return result == 4;
        }

        /// <summary>
        /// Gets the current server login.
        /// </summary>
        /// <param name="connection">An SQL connection.</param>
        /// <returns>Name of the user that is connected to a database.</returns>
        public static string GetCurrentServerLogin(SqlConnection connection)
        {
            var cmd = new SqlCommand("SELECT SUSER_NAME()", connection);
            return cmd.ExecuteScalar() as string;
        }

        /// <summary>
        /// Gets the current UTC date and time on the server. 
        /// </summary>
        /// <param name="connection">An SQL connection.</param>
        /// <param name="transaction">Pass NULL if the command is not associated with a transaction.</param>
        /// <returns>UTC date and time.</returns>
        public static DateTime GetUTCDateTime(SqlConnection connection, SqlTransaction transaction = null)
        {
            var cmd = new SqlCommand("SELECT GETUTCDATE()", connection, transaction);
            var dt = (DateTime)cmd.ExecuteScalar();
            // The value comes back with an unspecified kind. SpecifyKind marks it as UTC without
            // shifting the clock value.
            return DateTime.SpecifyKind(dt, DateTimeKind.Utc);
        }


        /// <summary>
        /// Gets the current UTC date and time on the server. 
        /// </summary>
        /// <param name="cp">An object containing the SQL connection and an optional transaction information.</param>
        /// <returns>UTC date and time.</returns>
        public static DateTime GetUTCDateTime(IConnectionParameters cp)
        {
            return GetUTCDateTime(cp.Connection, cp.Transaction);
        }

        /// <summary>
        /// Gets machine name and SQL ip address if available.
        /// </summary>
        /// <param name="cp">An object containing the SQL connection and an optional transaction information.</param>
        /// <returns>Machine name followed by the IP address in parentheses, or an empty string.</returns>
        public static string GetMachineName(IConnectionParameters cp)
        {
            string machinename = null;
            var cmd = new SqlCommand("SELECT SERVERPROPERTY('MachineName')", cp.Connection, cp.Transaction);
            var result = cmd.ExecuteScalar();
            if (result != null && result != DBNull.Value)
                machinename = result.ToString();

            // Without a machine name the IP is not queried and the result is empty. Otherwise the
            // result has the form "name (ip)", or just the name when no address is reported.
            if (string.IsNullOrEmpty(machinename))
                return string.Empty;

            cmd = new SqlCommand("SELECT CONNECTIONPROPERTY('local_net_address')", cp.Connection, cp.Transaction);
            result = cmd.ExecuteScalar();
            if (result != null && result != DBNull.Value)
            {
                var ip = result.ToString();
                if (!string.IsNullOrEmpty(ip))
                    machinename += " (" + ip + ")";
            }

            return machinename;
        }

        /// <summary>
        /// Checks whether a database has admin user. Useful for testing whether the database is valid.
        /// </summary>
        /// <param name="cp">An object containing the SQL connection and an optional transaction information.</param>
        /// <returns>True if database has admin user, false otherwise</returns>
        public static (bool adminUserExists, bool userTableExists) HasAdminUser(IConnectionParameters cp)
        {
            DataTable dt = new DataTable();
            // The whole users table is loaded so the column checks below can adapt to schemas that
            // lack Role or hidden.
            using (var reader = new SqlCommand("SELECT * FROM uzytkownicy", cp.Connection, cp.Transaction).ExecuteReader())
            {
                dt.Load(reader);
            }

            // If there is no users, then there is obviously no admin either.
            if (dt.Rows.Count == 0)
                return (false, false);

            // When either column is missing, the result is (false, true): the table has rows, but
            // no admin can be confirmed.
            bool hasRoleColumn = dt.Columns.Contains("Role");
            bool hasHiddenColumn = dt.Columns.Contains("hidden");

            if (hasRoleColumn && hasHiddenColumn)
            {
                bool hasAdmin = dt.AsEnumerable().Any(x =>
                {
                    // Rows with a NULL Role or NULL hidden are skipped. Only a visible row whose
                    // role contains ADMINISTRATOR, in any case, counts as an admin.
                    if (x["Role"] is string role)
                    {
                        if (x["hidden"] is bool hidden && !hidden)
                            return role.Contains("ADMINISTRATOR", StringComparison.OrdinalIgnoreCase);
                    }

                    return false;
                });

                if (hasAdmin)
                    return (true, true);
            }

            return (false, true);
        }

        /// <summary>
        /// Lists distinct user names with an unexpired session, optionally leaving out the session
        /// with the given uid.
        /// </summary>
        public static List<string> GetConnectedUsers(IConnectionParameters cp, string uid = null)
        {
            StringBuilder sb = new StringBuilder().Append(@"SELECT DISTINCT user_name FROM sesja WHERE waznosc >= GETUTCDATE()");
            // The is_activity filter is added only from schema version 34. Older databases filter
            // on expiry alone.
            if (GetDatabaseVersion(cp) >= 34)
                sb.Append(@" AND is_activity = 1 ");
            if (!string.IsNullOrEmpty(uid))
                sb.Append(@" AND uid != @uid");
            var cmd = new SqlCommand(sb.ToString(), cp.Connection, cp.Transaction);
            // The uid is bound as a parameter, matching the placeholder appended above only when
            // uid is non-empty.
            if (!string.IsNullOrEmpty(uid))
                cmd.Parameters.AddWithValue("@uid", uid);
            using (var reader = cmd.ExecuteReader())
            {
                // With no matching sessions an empty list is returned, never null.
                if (!reader.HasRows)
                    return new List<string>();

                var dt = new DataTable();
                dt.Load(reader);
                return dt.Rows.Cast<DataRow>().Select(dr => (string)dr["user_name"]).ToList();
            }
        }
    }
}
