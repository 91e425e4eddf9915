/*
 * Factory for pacjenci table adapters that share a caller's connection and transaction.
 */
using BridaZa.Stuff.Providers.Database;
using BridaZa.Database.PatientsTableAdapters;

namespace BridaZa.Database.Basics
{
    public static class TableAdapters
    {
        public static pacjenciTableAdapter GetPatientsTableAdapter(IConnectionParameters cp)
        {
            // Each call builds a new adapter, and a null cp throws here.
            return new pacjenciTableAdapter() { Connection = cp.Connection, Transaction = cp.Transaction };
        }
    }
}
