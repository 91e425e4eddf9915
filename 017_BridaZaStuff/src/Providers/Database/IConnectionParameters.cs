/*
 * Exposes a SQL Server connection paired with a SqlTransaction for work on it.
 */
using System.Data.SqlClient;

namespace BridaZa.Stuff.Providers.Database
{
    public interface IConnectionParameters
    {
        SqlConnection Connection { get; }
        SqlTransaction Transaction { get; }
    }
}
