// Stand-in for the licence and order server (the "wskk" web service that DalbeBex.Webservice.DitWebService
// calls). A small HTTP server on loopback that reads the form the client posts (data = Base64 of the
// JSON envelope with data_crypted, id_ca, id_cs and signature) and always refuses it: a well-formed
// request gets status "5" (authorisation refused), an unreadable one status "6" (server-side
// encryption failed). It issues no licence, key or identifier.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace LicenceServer
{
    public sealed class LicenceServerStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// Base address, e.g. http://127.0.0.1:5123; the client's order web-service address.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Paths of the requests received, in order.
        /// </summary>
        public List<string> Paths { get; } = new List<string>();

        public LicenceServerStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (Paths)
                {
                    Paths.Add(context.Request.Url.AbsolutePath);
                }

                string status = IsWellFormed(body) ? "5" : "6";
                byte[] reply = Encoding.UTF8.GetBytes("{\"status\":{\"" + status + "\":true}}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        private static bool IsWellFormed(string body)
        {
            try
            {
                string data = HttpUtility.ParseQueryString(body)["data"];
                using JsonDocument envelope = JsonDocument.Parse(Convert.FromBase64String(data));
                JsonElement root = envelope.RootElement;
                return root.TryGetProperty("data_crypted", out _) && root.TryGetProperty("id_ca", out _)
                    && root.TryGetProperty("id_cs", out _) && root.TryGetProperty("signature", out _);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
