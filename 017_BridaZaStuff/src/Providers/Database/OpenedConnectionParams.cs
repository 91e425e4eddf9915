/*
 * Pairs an open SQL connection with an optional transaction fixed at construction; unlike
 * OpenedDatabaseParams it accepts any database, including master.
 */
using System;
using System.Data.SqlClient;

namespace BridaZa.Stuff.Providers.Database
{
    public class OpenedConnectionParams : IConnectionParameters
    {
        public SqlConnection Connection { get; }
        public SqlTransaction Transaction { get; }

        public OpenedConnectionParams(SqlConnection connection, SqlTransaction transaction = null)
        {
            if (connection.State == System.Data.ConnectionState.Closed)
                throw new ArgumentException("OpenedDatabaseParams requires an open database.");
            Connection = connection;
            Transaction = transaction;
        }

        public static OpenedConnectionParams OpenAndCreate(SqlConnection connection)
        {
            // Opens a closed connection before wrapping it; an already open one is used as it is.
            if (connection.State == System.Data.ConnectionState.Closed)
                connection.Open();

            return new OpenedConnectionParams(connection);
        }
    }
}
