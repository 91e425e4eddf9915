// Stand-in for the Solveno shop's web service (the address SolvenoSklepWebService is given, with its
// query string). A small HTTP server on loopback: it lists the orders a test gives it (XML <dokument>
// elements) in a <dokumenty> reply, only the one of the given dok_Numer when orderNumber (Base64) is
// asked, and answers every other action (status, set_subiekt_data, change_kluczobcy, ...) with ANS_OK,
// keeping each call's query so that a test can read it back.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace SolvenoSklepServer
{
    public sealed class SklepServerStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<XElement> dokumenty;

        /// <summary>
        /// The shop's web-service address, with a query string the client appends to.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Queries of the calls that were not order lists, in order.
        /// </summary>
        public List<NameValueCollection> Calls { get; } = new List<NameValueCollection>();

        public SklepServerStandIn(params string[] dokumenty)
        {
            this.dokumenty = dokumenty.Select(XElement.Parse).ToList();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            Address = "http://127.0.0.1:" + port + "/ws/?key=sklep";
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

                NameValueCollection query = context.Request.QueryString;
                string action = query["action"];
                string reply;
                if (action == null || action == "changedstatus")
                {
                    string numer = query["orderNumber"] == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(query["orderNumber"].Replace(" ", "+")));
                    reply = new XElement("dokumenty", dokumenty.Where(d => numer == null || (string)d.Element("dok_Numer") == numer)).ToString();
                }
                else
                {
                    lock (Calls)
                    {
                        Calls.Add(new NameValueCollection(query));
                    }
                    reply = "ANS_OK";
                }

                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
