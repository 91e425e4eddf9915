using BridaZa.Stuff.Database;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BridaZa.Database.Connection
{
    /// <summary>
    /// A SQL Server connection that is made and opened on first use of Connection, with at most
    /// one transaction at a time. Disposing rolls back an uncommitted transaction and closes the
    /// connection.
    /// </summary>
    public class LazyConnection : ILazyConnection
    {
        private readonly string _connectionString;
        private SqlConnection _connection;

        public LazyConnection(string connectionString)
        {
            _connectionString = connectionString;
        }

        public SqlConnection Connection
        {
            get
            {
                Open();
                return _connection;
            }
        }

        public SqlTransaction Transaction { get; private set; }

        public ConnectionState State => _connection?.State ?? ConnectionState.Closed;

        public void Open()
        {
            if (_connection == null)
                _connection = new SqlConnection(_connectionString);
            if (_connection.State == ConnectionState.Closed)
                _connection.Open();
        }

        public void Close()
        {
            _connection?.Close();
        }

        public void BeginTransaction(IsolationLevel iso = IsolationLevel.Unspecified)
        {
            if (Transaction != null)
                throw new InvalidOperationException("Transakcja jest już rozpoczęta.");
            Transaction = Connection.BeginTransaction(iso);
        }

        public void CommitTransaction()
        {
            if (Transaction == null)
                throw new InvalidOperationException("Brak rozpoczętej transakcji.");
            Transaction.Commit();
            Transaction.Dispose();
            Transaction = null;
        }

        public void RollbackTransaction()
        {
            if (Transaction == null)
                return;
            try
            {
                // The server may already have rolled back after an error, leaving the object
                // with no transaction behind it.
                if (Transaction.Connection != null)
                    Transaction.Rollback();
            }
            finally
            {
                Transaction.Dispose();
                Transaction = null;
            }
        }

        public void ClearPool()
        {
            if (_connection != null)
                SqlConnection.ClearPool(_connection);
        }

        public void Dispose()
        {
            RollbackTransaction();
            _connection?.Dispose();
            _connection = null;
        }
    }
}
