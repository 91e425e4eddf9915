/*
 * Bundles an SqlConnection with an SqlTransaction into one read-only pair; the constructor stores
 * both as given, without null checks.
 */
using System.Data.SqlClient;

namespace KDictionaries;

public class AdapterConnectionParameters
{
    public SqlConnection Connection { get; }
    public SqlTransaction Transaction { get; }

    public AdapterConnectionParameters(SqlConnection Connection, SqlTransaction Transaction)
    {
        this.Connection = Connection;
        this.Transaction = Transaction;
    }
}
