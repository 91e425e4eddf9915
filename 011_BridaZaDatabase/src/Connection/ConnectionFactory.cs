/*
 * Turns connection strings from the supplied factory into SqlConnection objects, either closed or
 * already opened; each call returns a new connection that the caller must dispose.
 */
using BridaZa.Stuff.Providers.Database;
using System.Data.SqlClient;

namespace BridaZa.Database.Connection
{
    public class ConnectionFactory : IConnectionFactory
    {
        private IConnectionStringFactory _connectionStringBuilder;

        public ConnectionFactory(IConnectionStringFactory connectionStringBuilder)
        {
            _connectionStringBuilder = connectionStringBuilder;
        }

        public SqlConnection Create(ConnectionStringType connectionStringType = ConnectionStringType.Normal)
        {
            // The type selects which string the factory returns; Normal by default.
            return new SqlConnection(_connectionStringBuilder.GetConnectionString(connectionStringType));
        }

        public SqlConnection CreateAndOpen(ConnectionStringType connectionStringType = ConnectionStringType.Normal)
        {
            SqlConnection connection = Create(connectionStringType);
            connection.Open();
            return connection;
        }
    }
}
