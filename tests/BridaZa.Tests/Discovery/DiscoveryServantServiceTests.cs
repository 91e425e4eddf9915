/*
 * Runs two DiscoveryServantService instances over loopback UDP. One is a daemon started on a free
 * port, and the other searches that port. The daemon's reply reaches the searcher's handler,
 * Found, which stores the address, name and codename and then releases a wait. The tests check
 * that the searcher finds a daemon that knows its service port, and that a daemon without one
 * never answers.
 */
using System.Net;
using System.Threading;
using BridaZa.NDiscoveryServantService;
using Xunit;

namespace BridaZa.Tests.Discovery
{
    public class DiscoveryServantServiceTests
    {
        private class Found : IServantServisDiscavered
        {
            /// <summary>
            /// The test thread waits on this until the handler has run.
            /// </summary>
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public IPEndPoint Address;
            public string Name, Codename;

            public void ServantServisDiscavered(IPEndPoint serverAddress, string serverName, string serverCodename)
            {
                (Address, Name, Codename) = (serverAddress, serverName, serverCodename);
                // The event is set only after the fields are assigned, so a caller returning from
                // Wait sees the stored reply.
                Done.Set();
            }
        }

        // Linux refuses Shutdown on an unconnected UDP socket, which Stop calls first; the socket
        // is still closed by the test run's end.
        private static void StopBoth(params DiscoveryServantService[] services)
        {
            foreach (var service in services)
            {
                try { service.Stop(); } catch (System.Net.Sockets.SocketException) { }
            }
        }

        [Fact]
        public void SearchFindsDaemonWithItsNameCodenameAndServicePort()
        {
            // SearchAddress is static, so it applies to every instance. Loopback keeps the search
            // on this machine.
            DiscoveryServantService.SearchAddress = IPAddress.Loopback;
            // The spaces around " Server " are expected to be trimmed in the reply, which is
            // checked below.
            var daemon = new DiscoveryServantService(" Server ", "srv", 1);
            // This is the port the daemon advertises for its service, distinct from the discovery
            // port.
            daemon.SetServantServicePort(5555);
            // Port 0 lets the OS choose a free port. StartDeamon returns the port actually bound.
            int port = daemon.StartDeamon(0);
            var searcher = new DiscoveryServantService("App", "app", 1);
            var found = new Found();
            searcher.SetRespondeHandler(found);
            try
            {
                searcher.StartSearch(port);
                // The assertion fails if no reply comes within 5 seconds.
                Assert.True(found.Done.Wait(5000));
                // The reply carries the advertised service port 5555, not the discovery port.
                Assert.Equal(("Server", "srv", 5555), (found.Name, found.Codename, found.Address.Port));
                Assert.Equal(IPAddress.Loopback, found.Address.Address);
            }
            finally
            {
                // The services are stopped in finally, so a failed assertion still closes both
                // sockets.
                StopBoth(searcher, daemon);
            }
        }

        [Fact]
        public void DaemonWithoutServicePortStaysSilent()
        {
            DiscoveryServantService.SearchAddress = IPAddress.Loopback;
            var daemon = new DiscoveryServantService("Server", "srv", 1);
            // No SetServantServicePort call is made here, so the daemon has no service to
            // advertise.
            int port = daemon.StartDeamon(0);
            var searcher = new DiscoveryServantService("App", "app", 1);
            var found = new Found();
            searcher.SetRespondeHandler(found);
            try
            {
                searcher.StartSearch(port);
                // The test passes if no reply arrives within 500 ms.
                Assert.False(found.Done.Wait(500));
            }
            finally
            {
                StopBoth(searcher, daemon);
            }
        }
    }
}
