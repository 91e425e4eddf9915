/*
 * Contract for creating SQL Server connections for a chosen string type, closed or already opened.
 */
using System.Data.SqlClient;

namespace BridaZa.Database.Connection
{
    public interface IConnectionFactory
    {
        SqlConnection Create(ConnectionStringType connectionStringType = ConnectionStringType.Normal);
        SqlConnection CreateAndOpen(ConnectionStringType connectionStringType = ConnectionStringType.Normal);
    }
}
