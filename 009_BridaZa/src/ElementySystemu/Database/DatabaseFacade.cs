/*
 * Builds the database entry point from a connection-string factory, wrapping it once so the
 * exposed factory, the connection factory and each functions object all draw strings through that
 * same wrapper.
 */
using BridaZa.Database;
using BridaZa.Database.Connection;
using BridaZa.Database.DS;
using BridaZa.Debug.Logs;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Database.Functions;

namespace BridaZa.ElementySystemu.Database
{
    public class DatabaseFacade : IDatabaseFacade
    {
        public IConnectionStringFactory ConnectionStringFactory { get; }

        public IConnectionFactory ConnectionFactory { get; }

        public DatabaseFacade(IConnectionStringFactory csFactory)
        {
            // Wrapped before use so both properties share one instance.
            csFactory =  new RememberedConnectionStringFactory(csFactory);
            ConnectionStringFactory = csFactory;
            ConnectionFactory = new ConnectionFactory(csFactory);
        }

        public DatabaseFunctionsWDB GetFunctionsWDB()
        {
            return new DatabaseFunctionsWDB(ConnectionStringFactory);
        }
    }
}
