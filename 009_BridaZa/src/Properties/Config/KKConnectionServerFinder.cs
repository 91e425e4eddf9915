using System;
using System.Net;
using System.Threading;
using BridaZa.NDiscoveryServantService;
using BridaZa.Stuff.Services.Configs;

namespace BridaZa.Properties.Config
{
    /// <summary>
    /// Finds the database server on the local network when the connection names a server id,
    /// written as "{id}" in place of the server name (optionally followed by "\instance" or ",port").
    /// The server answers the discovery request under that id as its name or codename.
    /// </summary>
    public class KKConnectionServerFinder
    {
        private readonly string serverRdb;
        private readonly string serverSuffix = "";
        private bool frozen;

        public static TimeSpan SearchTimeout { get; set; } = TimeSpan.FromSeconds(3);

        public bool IsConnectionByServerId { get; }
        public string ServerId { get; }
        public string? FoundSQLServerAddress { get; private set; }
        public bool Searched { get; private set; }
        public bool ServerNotFound => Searched && FoundSQLServerAddress == null;

        public KKConnectionServerFinder(IConnectionConfigElement connectionConfig)
        {
            serverRdb = connectionConfig?.ServerRdb?.Trim() ?? "";
            int end = serverRdb.IndexOf('}');
            if (serverRdb.StartsWith("{") && end > 1)
            {
                IsConnectionByServerId = true;
                ServerId = serverRdb.Substring(1, end - 1);
                serverSuffix = serverRdb.Substring(end + 1);
            }
        }

        /// <summary>
        /// Sends one discovery request and waits for the server of this id; once frozen the found
        /// address no longer changes.
        /// </summary>
        public void FindServer()
        {
            if (!IsConnectionByServerId || frozen) return;

            var handler = new Handler(ServerId);
            var discovery = new DiscoveryServantService("App", "app", 1);
            discovery.SetRespondeHandler(handler);
            try
            {
                discovery.StartSearch();
                handler.Found.Wait(SearchTimeout);
            }
            finally
            {
                // Some systems refuse to shut down a socket that never connected; it is closed anyway.
                try { discovery.Stop(nameof(KKConnectionServerFinder)); } catch (System.Net.Sockets.SocketException) { }
            }

            FoundSQLServerAddress = handler.Address == null ? null : handler.Address + serverSuffix;
            Searched = true;
        }

        /// <summary>
        /// Searches if no search was made yet, throws when the server is not found, and fixes the
        /// address for the connections made from now on.
        /// </summary>
        public void CheckServerFoundAndFreeze()
        {
            if (frozen) return;
            if (!Searched) FindServer();
            if (ServerNotFound)
                throw new Exception("Serwer o identyfikatorze {" + ServerId + "} nie został znaleziony.");
            frozen = true;
        }

        private class Handler : IServantServisDiscavered
        {
            private readonly string serverId;
            public readonly ManualResetEventSlim Found = new ManualResetEventSlim();
            public string Address;

            public Handler(string serverId) => this.serverId = serverId;

            public void ServantServisDiscavered(IPEndPoint serverAddress, string serverName, string serverCodename)
            {
                if (Found.IsSet) return;
                if (string.Equals(serverName, serverId, StringComparison.OrdinalIgnoreCase) || string.Equals(serverCodename, serverId, StringComparison.OrdinalIgnoreCase))
                {
                    Address = serverAddress.Address.ToString();
                    Found.Set();
                }
            }
        }
    }
}
