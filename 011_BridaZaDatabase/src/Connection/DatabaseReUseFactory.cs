using BridaZa.Stuff.Database;
using System.Data.SqlClient;

namespace BridaZa.Database.Connection
{
    /// <summary>
    /// Hands out the caller's open database use again, so that work done through it (such as the activity
    /// log) runs on the same connection and transaction; disposing of a handed-out use leaves the
    /// caller's use open.
    /// </summary>
    public class DatabaseReUseFactory : IDatabaseUseFactory
    {
        private readonly IDatabaseUse _use;

        public DatabaseReUseFactory(IDatabaseUse use)
        {
            _use = use;
        }

        public IDatabaseUse Use() => new ReUse(_use);

        private class ReUse : IDatabaseUse
        {
            private readonly IDatabaseUse _use;

            public ReUse(IDatabaseUse use) => _use = use;

            public SqlConnection Connection => _use.Connection;
            public SqlTransaction Transaction => _use.Transaction;
            public IDatabaseFunctions Functions => _use.Functions;
            public ILazyConnection Advanced => _use.Advanced;

            public void Dispose() { }
        }
    }
}
