/*
 * Contract for the database entry point: exposes a connection factory and returns a functions
 * object on request.
 */
using BridaZa.Database;
using BridaZa.Database.Connection;
using BridaZa.Database.Operations;
using BridaZa.Debug.Logs;
using System.Data.SqlClient;
using BridaZa.Database.Functions;

namespace BridaZa.ElementySystemu.Database
{
    public interface IDatabaseFacade
    {
        IConnectionFactory ConnectionFactory { get; }

        DatabaseFunctionsWDB GetFunctionsWDB();
    }
}
