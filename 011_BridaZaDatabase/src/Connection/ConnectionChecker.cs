using System;
using System.Data.SqlClient;

namespace BridaZa.Database.Connection
{
    /// <summary>
    /// Checks, before anything else uses the database, that the server answers (a connection without
    /// a database) and that the database opens. The error of the last failed check is kept in
    /// ErrorMessage.
    /// </summary>
    public class ConnectionChecker
    {
        private readonly ConnectionFactory connectionFactory;

        public string ErrorMessage { get; private set; }

        public ConnectionChecker(IConnectionStringFactory connectionStringFactory)
        {
            connectionFactory = new ConnectionFactory(connectionStringFactory);
        }

        public bool CheckConnectionToServer() => Check(ConnectionStringType.WithoutDB);

        public bool CheckConnectionToDatabase() => Check(ConnectionStringType.Normal);

        private bool Check(ConnectionStringType connectionStringType)
        {
            try
            {
                using SqlConnection connection = connectionFactory.CreateAndOpen(connectionStringType);
                ErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }
        }
    }
}
