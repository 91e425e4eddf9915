/*
 * Runs UDP discovery: a daemon listens on a port and answers search requests with its name,
 * codename and servant-service port, and a searcher binds an automatic port, sends a request to
 * SearchAddress and passes each reply to the registered handler. Frames are ASCII text with four
 * ';'-separated fields: code, version, data and the fixed trailer "AA". The data field is packed
 * and unpacked by HelloParser_v1. Receiving is a chain of BeginReceive callbacks on the one
 * udpSocket, where each callback posts the next until Stop sets shutdown and closes the socket. A
 * daemon answers only after SetServantServicePort has set a nonzero port, and only requests that
 * carry version 1.
 */
using BridaZa.NDiscoveryServantService.parsers;
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;

namespace BridaZa.NDiscoveryServantService
{
    public class DiscoveryServantService
    {
        private const int PORT_MIN = 0;
        private const int PORT_MAX = 65535;
        /// <summary>
        /// Port 0 lets the operating system pick a free port; Start reads the bound port back and
        /// returns it.
        /// </summary>
        private const int PORT_AUTO = 0;

        /// <summary>
        /// Both the parameterless StartDeamon and the parameterless StartSearch use this port, so a
        /// daemon and a searcher meet on it without any setup.
        /// </summary>
        private readonly int defaultServerPort = 17553;

        /// <summary>
        /// The constructor always overwrites these initial values and puts "GENERIC-SERVER" in
        /// place of blank input.
        /// </summary>
        private readonly string name = "GENERIC-INSTANCE";
        private readonly string codename = "GENERIC-INSTANCE";

        /// <summary>
        /// Where StartSearch sends its request; the broadcast address unless a run points it
        /// elsewhere (tests point it at 127.0.0.1).
        /// </summary>
        public static IPAddress SearchAddress { get; set; } = IPAddress.Broadcast;

        #region public
        
        public static class Codes
        {
            /// <summary>
            /// These values go in the CODE field: LOOKING_SERVER marks a request and
            /// SERVER_RESPONDE a reply.
            /// </summary>
            public const string LOOKING_SERVER = "701C";
            public const string SERVER_RESPONDE = "701S";
        }
        
        /// <summary>
        /// Accepts 0 to 65535 inclusive, so 0 passes for automatic binding. HelloParser_v1.Pack
        /// also calls this check.
        /// </summary>
        public static void CheckPort(int port)
        {
            if (port < PORT_MIN || port > PORT_MAX)
            {
                throw new Exception("Port out of range");
            }
        }

        /// <summary>
        /// A negative version is clamped to 0, and SendHelloRequest refuses version 0, so a
        /// searcher needs a version of at least 1.
        /// </summary>
        public DiscoveryServantService(string instanceName, string instanceCodename, int instanceVersion)
        {
            name = string.IsNullOrWhiteSpace(instanceName) == true ? "GENERIC-SERVER" : instanceName.Trim();
            codename = string.IsNullOrWhiteSpace(instanceCodename) == true ? "GENERIC-SERVER" : instanceCodename.Trim();
            version = instanceVersion < 0 ? 0 : instanceVersion;
        }

        /// <summary>
        /// If the handler is null, RecavedHelloResponde ignores every reply. Set it before
        /// StartSearch so that early replies are not lost.
        /// </summary>
        public void SetRespondeHandler(IServantServisDiscavered respondeHandler)
        {
            this.respondeHandler = respondeHandler;
        }
        public int StartDeamon()
        {
            return StartDeamon(defaultServerPort);
        }
        
        public int StartDeamon(int port)
        {
            return Start(port);
        }
        
        public void StartSearch()
        {
            StartSearch(defaultServerPort);
        }
        
        public void StartSearch(int remotePort)
        {
            CheckPort(remotePort);

            StartSearch(new IPEndPoint(SearchAddress, remotePort));
        }
        
        /// <summary>
        /// The request goes out from the socket that Start just bound, so replies come back to its
        /// automatic port and feed the receive chain.
        /// </summary>
        public void StartSearch(IPEndPoint remoteEndPoint)
        {
            Start(PORT_AUTO);

            SendHelloRequest(remoteEndPoint);
        }

        /// <summary>
        /// With the default of 0 a daemon stays silent. A searcher also advertises this value in
        /// its request's data field.
        /// </summary>
        public void SetServantServicePort(int port)
        {
            CheckPort(port);

            servantServicePort = port;
        }

        /// <summary>
        /// shutdown is set first so that the pending receive callback, completed by the close
        /// below, returns without posting another receive.
        /// </summary>
        public void Stop(string source = null)
        {
            shutdown = true;

            log(nameof(Stop), "source: " + (source == null ? "NULL" : source));

            udpSocket?.Client.Shutdown(SocketShutdown.Both);

            udpSocket?.Client.Close();
            udpSocket = null;
        }

        #endregion
        #region private

        private UdpClient udpSocket;

        private bool shutdown;

        private int servantServicePort;

        private readonly int version;

        private IServantServisDiscavered respondeHandler;

        private int Start(int port)
        {
            CheckPort(port);

            shutdown = false;

            // Binds IPv4 only, matching the IPv4 SearchAddress used by StartSearch.
            udpSocket = new UdpClient(port, AddressFamily.InterNetwork);

            // The receive chain starts here, and each ReceivedData call posts the next one.
            udpSocket.BeginReceive(new AsyncCallback(ReceivedData), null);

            log(MethodInfo.GetCurrentMethod().Name, " Done at " + ((IPEndPoint)udpSocket.Client.LocalEndPoint).ToString());

            return ((IPEndPoint)udpSocket.Client.LocalEndPoint).Port;
        }

        private void ReceivedData(IAsyncResult result)
        {
            byte[] bytes = null;
            // This is only a placeholder, because EndReceive overwrites it with the sender's
            // endpoint.
            IPEndPoint remoteIPEndPoint = new IPEndPoint(IPAddress.Any, 0);

            try
            {
                // A callback that fires after Stop returns here without posting again, and this
                // ends the chain.
                if (udpSocket == null || shutdown == true)
                {
                    return;
                }

                bytes = udpSocket.EndReceive(result, ref remoteIPEndPoint);

                string receivedData = Encoding.ASCII.GetString(bytes);

                log(MethodInfo.GetCurrentMethod().Name, remoteIPEndPoint.ToString() + ", data <>" + receivedData + "<>");

                // The message is handled on the callback thread before the next receive is posted,
                // so frames on this socket are processed one at a time.
                RecavedMessage(remoteIPEndPoint, receivedData);

                // This catches a Stop made while the message was being handled, for example from
                // the handler itself.
                if (shutdown == true)
                {
                    return;
                }

                udpSocket?.BeginReceive(new AsyncCallback(ReceivedData), null);
            }
            catch (Exception e)
            {
                // Any exception, including one from EndReceive, lands here; unless the service is
                // stopping, a new receive is posted so the loop continues.
                log(MethodInfo.GetCurrentMethod().Name, e);

                if (shutdown == false)
                {
                    try
                    {
                        udpSocket?.BeginReceive(new AsyncCallback(ReceivedData), null);
                    }
                    catch (Exception ex)
                    {
                        log(nameof(ReceivedData), ex);
                    }
                }
            }
        }

        private void RecavedMessage(IPEndPoint remoteEndPoint, string message)
        {
            try
            {
                // An empty frame or a bad field count throws, and the outer catch logs the error
                // and drops the frame.
                if ((string.IsNullOrWhiteSpace(message) == true))
                {
                    throw new Exception("message string is null or whitespace");
                }

                // For example, "701S;1;Alpha:a1:5000;AA" splits into four fields. A name or
                // codename that contains ';' changes the count and the frame is rejected.
                string[] messageFields = message.Split(';');

                if (messageFields.Length != FrameMsgFields.FIELDS_COUNT)
                {
                    throw new Exception("inccorect count of message fields (count " + messageFields.Length.ToString() + ")");
                }

                // A frame without the "AA" trailer is dropped silently and nothing is logged.
                if (messageFields[(int)FrameMsgFields.CHECKSUM].Equals("AA") == false)
                {
                    return;
                }

                int remoteVersion;

                try
                {
                    // A version that does not parse becomes 0, which both handlers reject.
                    remoteVersion = int.Parse(messageFields[(int)FrameMsgFields.VERSION]);
                }
                catch (Exception e)
                {
                    remoteVersion = 0;
                    log(MethodInfo.GetCurrentMethod().Name, e);
                }

                // Frames with any other code are ignored.
                switch (messageFields[(int)FrameMsgFields.CODE])
                {
                    case Codes.LOOKING_SERVER:
                        SendHelloResponde(remoteEndPoint, remoteVersion);
                        break;
                    case Codes.SERVER_RESPONDE:
                        RecavedHelloResponde(remoteEndPoint, remoteVersion, messageFields[(int)FrameMsgFields.DATA]);
                        break;
                }
            }
            catch (Exception e)
            {
                log(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        private void SendHelloRequest(IPEndPoint remoteEndPoint)
        {
            if (udpSocket == null)
            {
                return;
            }

            try
            {
                if (version <= 0)
                {
                    throw new Exception("Local app version not set or is sub zero");
                }

                // With name "Alpha", codename "a1", servant port 5000 and version 1, the request
                // is "701C;1;Alpha:a1:5000;AA".
                string frame = string.Join(";", new string[FrameMsgFields.FIELDS_COUNT] {
                    Codes.LOOKING_SERVER,
                    version.ToString(),
                    (version >= 0 ? HelloParser_v1.Pack(name, codename, servantServicePort) : ""),
                    "AA"
                    });


                log(MethodInfo.GetCurrentMethod().Name, "data <>" + frame + "<>");

                byte[] bytes = Encoding.ASCII.GetBytes(frame);

                udpSocket.Send(bytes, bytes.Length, remoteEndPoint);
            }
            catch (Exception e)
            {
                log(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        private void SendHelloResponde(IPEndPoint remoteEndPoint, int remoteVersion)
        {
            // A daemon whose servant port was never set does not answer.
            if (udpSocket == null || servantServicePort == 0)
            {
                return;
            }

            try
            {
                // Only version-1 requests get an answer.
                if (remoteVersion <= 0 || remoteVersion > 1)
                {
                    return;
                }

                // The reply has the same layout as the request, for example
                // "701S;1;Alpha:a1:5000;AA".
                string frame = string.Join(";", new string[FrameMsgFields.FIELDS_COUNT] {
                    Codes.SERVER_RESPONDE,
                    version.ToString(),
                    HelloParser_v1.Pack(name, codename, servantServicePort),
                    "AA"
                    });

                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(frame);

                // The reply goes back to the sender's endpoint, which is the searcher's automatic
                // port.
                udpSocket.Send(bytes, bytes.Length, remoteEndPoint);
            }
            catch (Exception e)
            {
                log(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        private void RecavedHelloResponde(IPEndPoint remoteEndPoint, int appVersion, string data)
        {
            if (respondeHandler == null)
            {
                return;
            }

            try
            {
                if (string.IsNullOrWhiteSpace(data) == true)
                {
                    return;
                }

                // A version-1 reply is decoded with the v1 parser, and higher versions fall
                // through and are ignored. Unpack throws on malformed data, and the catch logs it.
                if (appVersion <= 0)
                {
                    return;
                }
                else if (appVersion <= 1)
                {
                    (string servername, string codename, int port) = HelloParser_v1.Unpack(data);

                    remoteEndPoint.Port = port;

                    // The handler runs on the receive callback thread, and the next receive waits
                    // until it returns.
                    respondeHandler.ServantServisDiscavered(remoteEndPoint, servername, codename);

                    return;
                }
            }
            catch (Exception e)
            {
                log(MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        /// <summary>
        /// These are field positions in a frame after it is split on ';'.
        /// </summary>
        private static class FrameMsgFields
        {
            public const int FIELDS_COUNT = 4;

            public const uint CODE = 0;
            public const uint VERSION = 1;
            public const uint DATA = 2;
            public const uint CHECKSUM = 3;
        }

        #endregion

        /// <summary>
        /// Exceptions are logged with the error flag set, and plain messages are logged without it.
        /// </summary>
        private void log(string source, Exception e)
        {
            log(source, e.ToString(), true);
        }

        private void log(string source, string message)
        {
            log(source, message, false);
        }

        private void log(string source, string message, bool error)
        {
        }
    }
}
