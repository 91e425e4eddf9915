using System.Data.SqlClient;

namespace BridaZa.Stuff.Providers.Database;

/// <summary>
/// Klasa definiująca połączenie z bazą danych
/// </summary>
public class ConnectionParameters : IConnectionParameters {
    /// <summary>
    /// Połączenie do bazy danych
    /// </summary>
    public SqlConnection Connection { get; }

    /// <summary>
    /// Transakcja używana przez zapytanie
    /// </summary>
    public SqlTransaction Transaction { get; }

    /// <summary>
    /// Transaction is optional; with null, queries run on the connection without an explicit
    /// transaction. The caller owns both objects.
    /// </summary>
    public ConnectionParameters(SqlConnection connection, SqlTransaction transaction = null) {
        Connection = connection;
        Transaction = transaction;
    }
}
