/*
 * Tests KKConnectionServerFinder against a DiscoveryServantService that runs on loopback. A braced
 * server id is looked up on the network and, once found, frozen into a SQL Server address. An id
 * that no server answers to is flagged, and a plain server name skips the search.
 */
using System;
using System.Net;
using BridaZa.NDiscoveryServantService;
using BridaZa.Properties.Config;
using BridaZa.Properties.Config.Elements;
using Xunit;

namespace BridaZa.Tests.Start
{
    /// <summary>
    /// The first check of ConnectionViewModel: a connection by server id ("{id}") finds its server on
    /// the network before anything connects.
    /// </summary>
    public class ServerFinderTests
    {
        private static KKConnectionServerFinder Finder(string serverRdb)
        {
            // Both settings are static, so they hold for every finder created later in the
            // process.
            DiscoveryServantService.SearchAddress = IPAddress.Loopback;
            KKConnectionServerFinder.SearchTimeout = TimeSpan.FromSeconds(2);
            return new KKConnectionServerFinder(new ConnectionConfigElement { LocalDB = false, ServerRdb = serverRdb });
        }

        [Fact]
        public void ServerOfTheIdIsFoundAndItsAddressFrozen()
        {
            var daemon = new DiscoveryServantService("KK-SERVER-1", "kks", 1);
            daemon.SetServantServicePort(5555);
            daemon.StartDeamon();
            try
            {
                var finder = Finder(@"{KK-SERVER-1}\SQLEXPRESS");
                Assert.True(finder.IsConnectionByServerId);
                finder.CheckServerFoundAndFreeze();
                // The braced id is replaced by the address that answered, and the instance name
                // after the backslash is kept.
                Assert.Equal(@"127.0.0.1\SQLEXPRESS", finder.FoundSQLServerAddress);
            }
            finally
            {
                // A SocketException thrown while stopping is swallowed, so the cleanup can't hide
                // the test's own result.
                try { daemon.Stop(); } catch (System.Net.Sockets.SocketException) { }
            }
        }

        [Fact]
        public void MissingServerIsReportedAndRefusesToFreeze()
        {
            var finder = Finder("{NO-SUCH-SERVER}");
            finder.FindServer();
            Assert.True(finder.ServerNotFound);
            // Assert.Throws needs the exact type, so what is thrown here is a plain Exception, not
            // a subclass of it.
            Assert.Throws<Exception>(() => finder.CheckServerFoundAndFreeze());
        }

        [Fact]
        public void PlainServerNameNeedsNoSearch()
        {
            var finder = Finder(@"SERVER\SQLEXPRESS");
            Assert.False(finder.IsConnectionByServerId);
            Assert.False(finder.ServerNotFound);
        }
    }
}
