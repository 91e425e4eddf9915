/*
 * Read-only view of database connection settings: local database file and server, remote server,
 * database and user, authentication mode, and timeouts. Copy returns a concrete
 * ConnectionConfigElement.
 */
namespace BridaZa.Properties.Config.Elements
{
    public interface IConnectionConfigElement
    {
        bool Default { get; }
        string AttachDbFilenameLdb { get; }
        bool LocalDB { get; }
        string ServerLdb { get; }
        string ServerRdb { get; }
        string DatabaseRdb { get; }
        string UserRdb { get; }
        bool IntegratedSecurity { get; }
        int ConnectTimeout { get; }
        int DbConnectSessionTimeOut { get; }
        int DbConnectSessionTimeUpdate { get; }


        ConnectionConfigElement Copy();
    }
}
