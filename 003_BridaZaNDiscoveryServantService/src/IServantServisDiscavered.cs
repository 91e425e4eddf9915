/*
 * Receives each server that answers a discovery search.
 */
using System.Net;

namespace BridaZa.NDiscoveryServantService
{
    public interface IServantServisDiscavered
    {
        void ServantServisDiscavered(IPEndPoint serverAddress, string serverName, string serverCodename);
    }
}
