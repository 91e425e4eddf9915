/*
 * Wraps an open connection, with an optional transaction, after checking it targets a named
 * database other than master.
 */
using System;
using System.Data.SqlClient;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Connection
{
    public class OpenedDatabaseParams : IConnectionParameters
    {
        public SqlConnection Connection { get; }
        public SqlTransaction Transaction { get; set; }

        public OpenedDatabaseParams(SqlConnection connection, SqlTransaction transaction = null)
        {
            // Only the Closed state is rejected; other states pass this check.
            if (connection.State == System.Data.ConnectionState.Closed)
                throw new ArgumentException($"{nameof(OpenedDatabaseParams)} requires an open database.");

            // An empty database name or master, in any letter case, is refused.
            if (String.IsNullOrEmpty(connection.Database) || String.Equals(connection.Database, "master", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"{nameof(OpenedDatabaseParams)} cannot be created with an active 'master' database.");

            this.Connection = connection;
            this.Transaction = transaction;
        }

        public static OpenedDatabaseParams OpenAndCreate(SqlConnection connection)
        {
            // Opens first so the checks below see an open connection and the database it actually
            // uses.
            if (connection.State == System.Data.ConnectionState.Closed)
                connection.Open();

            return new OpenedDatabaseParams(connection);
        }
    }
}
