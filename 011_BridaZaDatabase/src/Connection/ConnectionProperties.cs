namespace BridaZa.Database.Connection
{
    /// <summary>
    /// The settings a connection string is built from: either a LocalDB instance with its
    /// database file, or a SQL Server with a database, signed in with Windows or SQL credentials.
    /// </summary>
    public class ConnectionProperties
    {
        public bool LocalDB { get; }
        /// <summary>
        /// The server connected to: the LocalDB instance for LocalDB, the SQL Server otherwise.
        /// </summary>
        public string Server => LocalDB ? ServerLdb : ServerRdb;
        public string ServerRdb { get; }
        public string DatabaseName { get; }
        public bool IntegratedSecurity { get; }
        public string User { get; }
        public string Password { get; }
        /// <summary>
        /// Seconds to wait when opening a connection.
        /// </summary>
        public int ConnectTimeout { get; }
        /// <summary>
        /// Seconds to wait when opening the connection of a user session.
        /// </summary>
        public int SessionTimeout { get; }
        public string ServerLdb { get; }
        public string LocalDBFilename { get; }

        public ConnectionProperties(bool localDB, string serverRdb, string databaseName, bool integratedSecurity, string user, string password,
                                    int connectTimeout, int sessionTimeout, string serverLdb, string localDBFilename)
        {
            LocalDB = localDB;
            ServerRdb = serverRdb;
            DatabaseName = databaseName;
            IntegratedSecurity = integratedSecurity;
            User = user;
            Password = password;
            ConnectTimeout = connectTimeout;
            SessionTimeout = sessionTimeout;
            ServerLdb = serverLdb;
            LocalDBFilename = localDBFilename;
        }
    }
}
