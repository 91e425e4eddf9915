using BridaZa.Database.Connection;
using BridaZa.Stuff.Exceptions;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BridaZa.Database.Functions
{
    /// <summary>
    /// One open connection to the program's database with at most one transaction, and the plain
    /// commands the licence code runs on it. A failing command throws KExceptionDatabaseCom with
    /// the code of that kind of command.
    /// </summary>
    public sealed class DatabaseCom : IDisposable
    {
        private readonly SqlConnection _connection;
        private SqlTransaction _transaction;

        private DatabaseCom(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Opens a connection with the Normal connection string; the caller disposes it.
        /// </summary>
        public static DatabaseCom Open(IConnectionStringFactory connectionStringFactory)
        {
            SqlConnection connection = new SqlConnection(connectionStringFactory.GetConnectionString(ConnectionStringType.Normal));
            try
            {
                connection.Open();
            }
            catch (Exception e)
            {
                connection.Dispose();
                throw new KExceptionDatabaseCom(ErrorCodes.DatabaseComConnectionOpenError, e);
            }
            return new DatabaseCom(connection);
        }

        public bool IsConnected => _connection.State == ConnectionState.Open;

        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            CheckConnected();
            _transaction = _connection.BeginTransaction(isolationLevel);
        }

        public void CommitTransaction()
        {
            _transaction?.Commit();
            _transaction = null;
        }

        public void RollbackTransaction()
        {
            if (_transaction?.Connection != null)
                _transaction.Rollback();
            _transaction = null;
        }

        public DateTime GetUTCDateTime()
        {
            return Run(ErrorCodes.DatabaseComGetUTCDateTime, () => DatabaseRawFunctions.GetUTCDateTime(_connection, _transaction));
        }

        /// <summary>
        /// The first column of the first row, or default(T) when there is no row or it is NULL.
        /// </summary>
        public T SelectScalar<T>(string query, SqlParameter[] parameters)
        {
            return Run(ErrorCodes.DatabaseComSelectScalarT, () => Command(query, parameters).ExecuteScalar() is T value ? value : default);
        }

        public DataTable Select(string query, SqlParameter[] parameters)
        {
            return Run(ErrorCodes.DatabaseComSelect, () =>
            {
                DataTable table = new DataTable();
                using (SqlDataReader reader = Command(query, parameters).ExecuteReader())
                    table.Load(reader);
                return table;
            });
        }

        /// <summary>
        /// Runs an INSERT that outputs the new row's id (OUTPUT INSERTED.id) and returns that id.
        /// </summary>
        public int InsertGetAuto(string query, SqlParameter[] parameters)
        {
            return Run(ErrorCodes.DatabaseComUpdateInsertDelete, () => Convert.ToInt32(Command(query, parameters).ExecuteScalar()));
        }

        /// <summary>
        /// The number of rows inserted.
        /// </summary>
        public int Insert(string query, SqlParameter[] parameters) => NonQuery(query, parameters);

        /// <summary>
        /// The number of rows updated.
        /// </summary>
        public int Update(string query, SqlParameter[] parameters) => NonQuery(query, parameters);

        public int Delete(string query, SqlParameter[] parameters) => NonQuery(query, parameters);

        private int NonQuery(string query, SqlParameter[] parameters)
        {
            return Run(ErrorCodes.DatabaseComUpdateInsertDelete, () => Command(query, parameters).ExecuteNonQuery());
        }

        private SqlCommand Command(string query, SqlParameter[] parameters)
        {
            SqlCommand command = new SqlCommand(query, _connection, _transaction);
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            return command;
        }

        private T Run<T>(ErrorCodes errorCode, Func<T> action)
        {
            CheckConnected();
            try
            {
                return action();
            }
            catch (SqlException e)
            {
                throw new KExceptionDatabaseCom(errorCode, e);
            }
        }

        private void CheckConnected()
        {
            if (!IsConnected)
                throw new KExceptionDatabaseCom(ErrorCodes.DatabaseComConnectionClosed);
        }

        public void Dispose()
        {
            RollbackTransaction();
            _connection.Dispose();
        }
    }
}
