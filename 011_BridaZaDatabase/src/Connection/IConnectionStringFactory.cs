/*
 * Supplies connection properties and a connection string per type, Normal when no type is given.
 */
namespace BridaZa.Database.Connection
{
    public interface IConnectionStringFactory
    {
        ConnectionProperties ConnectionProperties { get; }
        string GetConnectionString(ConnectionStringType connectionStringType = ConnectionStringType.Normal);
    }
}
