using BridaZa.Database.Functions;
using BridaZa.Stuff.Database;
using System.Data.SqlClient;

namespace BridaZa.Database.Connection
{
    /// <summary>
    /// One use of the program's database: a lazily opened connection to the Normal connection
    /// string, the database functions over it, and the connection itself for transactions.
    /// </summary>
    public class DatabaseUse : IDatabaseUse
    {
        private readonly LazyConnection _connection;

        public DatabaseUse(IConnectionStringFactory connectionStringFactory)
        {
            _connection = new LazyConnection(connectionStringFactory.GetConnectionString(ConnectionStringType.Normal));
            Functions = new DatabaseFunctions(_connection);
        }

        public SqlConnection Connection => _connection.Connection;
        public SqlTransaction Transaction => _connection.Transaction;
        public IDatabaseFunctions Functions { get; }
        public ILazyConnection Advanced => _connection;

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
