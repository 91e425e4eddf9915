using System.Data;
using BridaZa.Database.PatientsTableAdapters;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database
{
    /// <summary>
    /// Typed data set of the patient tables (pacjenci and what hangs on it). This part holds what
    /// the patient screens call: the pacjenci adapter on the caller's connection.
    /// </summary>
    public partial class Patients : DataSet
    {
        /// <summary>
        /// The adapter on the caller's connection and transaction, as TableAdapters.GetPatientsTableAdapter makes it.
        /// </summary>
        public static pacjenciTableAdapter GetPacjenciTableAdapter(IConnectionParameters cp)
        {
            return new pacjenciTableAdapter() { Connection = cp.Connection, Transaction = cp.Transaction };
        }
    }
}
