/*
 * Extends the database provider contract with connection properties, the connection string
 * factory, configuration paths and DatabaseFunctionsWDB, so callers reach them all through one
 * object.
 */
using BridaZa.Database.Connection;
using BridaZa.Database.Functions;
using BridaZa.Stuff.Features.Configuration;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Main
{
    public interface IDatabaseFacade : IDatabaseProvider
    {
        ConnectionProperties ConnectionProperties { get; }
        IConnectionStringFactory ConnectionStringFactory { get; }
        IConfigPaths ConfigPaths { get; }
        DatabaseFunctionsWDB FunctionsWDB { get; }
    }
}
