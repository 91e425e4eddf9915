/*
 * Connection settings for two database setups, with names ending in Ldb and Rdb. They include
 * timeouts, session timing values, security and LocalDB switches, and a Copy that returns another
 * IConnectionConfigElement.
 */
namespace BridaZa.Stuff.Services.Configs
{
    public interface IConnectionConfigElement
    {
        string AttachDbFilenameLdb { get; }
        int ConnectTimeout { get; }
        string DatabaseRdb { get; }
        int DbConnectSessionTimeOut { get; }
        int DbConnectSessionTimeUpdate { get; }
        int DbConnectSessionTimeToRetry { get; }
        bool IntegratedSecurity { get; }
        bool LocalDB { get; }
        string ServerLdb { get; }
        string ServerRdb { get; }
        string UserRdb { get; }

        IConnectionConfigElement Copy();
    }
}
