using System;
using System.Data.SqlClient;

namespace BridaZa.Database.Connection
{
    /// <summary>
    /// Builds SQL Server connection strings from ConnectionProperties.
    /// </summary>
    public class ConnectionStringFactory : IConnectionStringFactory
    {
        public ConnectionProperties ConnectionProperties { get; }

        public ConnectionStringFactory(ConnectionProperties connectionProperties)
        {
            ConnectionProperties = connectionProperties ?? throw new ArgumentNullException(nameof(connectionProperties));
        }

        /// <summary>
        /// Normal opens the program's database, Session does the same with the session timeout,
        /// WithoutDB opens the server alone (for creating, restoring or listing databases).
        /// </summary>
        public string GetConnectionString(ConnectionStringType connectionStringType = ConnectionStringType.Normal)
        {
            ConnectionProperties cp = ConnectionProperties;
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
            {
                DataSource = cp.Server,
                IntegratedSecurity = cp.LocalDB || cp.IntegratedSecurity,
                ConnectTimeout = connectionStringType == ConnectionStringType.Session ? cp.SessionTimeout : cp.ConnectTimeout,
            };
            if (!builder.IntegratedSecurity)
            {
                builder.UserID = cp.User;
                builder.Password = cp.Password;
            }
            if (connectionStringType != ConnectionStringType.WithoutDB)
            {
                builder.InitialCatalog = cp.DatabaseName;
                if (cp.LocalDB && !string.IsNullOrEmpty(cp.LocalDBFilename))
                    builder.AttachDBFilename = cp.LocalDBFilename;
            }
            return builder.ConnectionString;
        }
    }
}
