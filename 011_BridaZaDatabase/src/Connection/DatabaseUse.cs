using BridaZa.Database.Functions;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using System;
using System.Data.SqlClient;

namespace BridaZa.Database.Connection
{
    /// <summary>
    /// One use of the program's database: a lazily opened connection to the Normal connection
    /// string, the database functions over it, and the connection itself for transactions.
    /// </summary>
    public class DatabaseUse : IDatabaseUse, IConnectionProvider
    {
        private readonly LazyConnection _connection;
        private readonly IConnectionStringFactory _connectionStringFactory;

        public DatabaseUse(IConnectionStringFactory connectionStringFactory)
        {
            _connectionStringFactory = connectionStringFactory;
            _connection = new LazyConnection(connectionStringFactory.GetConnectionString(ConnectionStringType.Normal));
            Functions = new DatabaseFunctions(_connection);
        }

        public SqlConnection Connection => _connection.Connection;
        public SqlTransaction Transaction => _connection.Transaction;
        public IDatabaseFunctions Functions { get; }
        public ILazyConnection Advanced => _connection;

        // As the connection provider of a window: the same lazily opened connection, and a new use for a new connection.
        public SqlConnection GetConnection() => Connection;
        public DateTime GetUTCDateTime() => Functions.GetUTCDateTime();
        public IDatabaseFunctions DatabaseFunctions => Functions;
        public IConnectionProvider CreateNewConnection() => new DatabaseUse(_connectionStringFactory);

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
