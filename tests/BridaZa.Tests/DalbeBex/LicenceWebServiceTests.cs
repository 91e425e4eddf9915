/*
 * Exercises the web-service client against local HTTP servers and in-memory certificates. Two
 * self-signed RSA certificates are exported once as PFX bytes, and Certs loads both into a fresh
 * CertificateManager on each call, so every client and the test code encrypt, sign and verify with
 * the same pair. Build wires a client through its Builder. Client subclasses the service to reach
 * its protected reply decoding directly. The tests cover a refused licence request, signature
 * checking on replies, an unreadable reply and the shaping of identifiers.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using DalbeBex.Diagnostic;
using DalbeBex.Webservice;
using DalbeBex.Webservice.Exceptions;
using LicenceServer;
using Newtonsoft.Json.Linq;
using SolvenoSklepServer;
using Xunit;

namespace BridaZa.Tests.DalbeBex
{
    public class LicenceWebServiceTests
    {
        /// <summary>
        /// Made once when the class is first used and shared by every CertificateManager that Certs
        /// builds, so keys match across clients and tests.
        /// </summary>
        private static readonly byte[] AppPfx = Pfx("app"), ServPfx = Pfx("serv");

        private static byte[] Pfx(string name)
        {
            using RSA rsa = RSA.Create(2048);
            // A 2048-bit key with SHA-256 and PKCS#1 padding signs the self-signed certificate.
            var request = new CertificateRequest("CN=" + name, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using X509Certificate2 cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            // The certificate is valid from a day before now to a day after, so it is valid at any
            // moment during the run.
            return cert.Export(X509ContentType.Pfx, "haslo");
        }

        private class Certs : ICertificateManagerFactory
        {
            public CertificateManager CreateCertificateManager()
            {
                var cm = new CertificateManager { DefaultCertApp = "app", DefaultCertServ = "serv" };
                // The app and serv certificates are added under the names the two defaults point
                // to; the signature test needs serv to be the key a reply must be signed with.
                cm.AddCertificate("app", false, Certificate.ownerType.App, AppPfx, "haslo", 256, 200);
                cm.AddCertificate("serv", false, Certificate.ownerType.Serv, ServPfx, "haslo", 256, 200);
                return cm;
            }
        }

        private class AppId : IAppIdentifier
        {
            private string id, key;
            public void SetAppId(string appid) => id = appid;
            public void SetAppKey(string appkey) => key = appkey;
            public string GetAppId() => id;
            public string GetAppKey() => key;
            public string GetAppNameVersion() => "BridaZa 1.0";
        }

        private class Client : DitWebService
        {
            public Client() : base("klucz", new AppId(), new Certs(), new LogFileObject(), null, false) { }
            /// <summary>
            /// Opens up the protected reply decoder, so a hand-built envelope can be checked
            /// without any network traffic.
            /// </summary>
            public JObject Receive(JObject reply) => prepareDataFromReceiveWithAuth(reply);
        }

        private static DitWebService Build(string address) => new DitWebService.Builder()
            .SetUriWebServiceOrder(address).SetAuthorizeConnectionKey("klucz").SetAppIdentifier(new AppId())
            .SetCertificateManagerFactory(new Certs()).SetLogFile(new LogFileObject()).Build();

        [Fact]
        public void LicenceRequestReachesTheServerAndIsRefused()
        {
            using var server = new LicenceServerStandIn();
            var ws = Build(server.Address);

            // The stand-in answers "5" (authorisation refused) only to a well-formed, signed envelope.
            var e = Assert.Throws<AuthorizationConnectionException>(() => ws.send(server.Address + "/wskk/lic/genlic/77", null, false));
            Assert.Equal("Błąd podczas autoryzacji połączenia.", e.Message);
            // Single also proves the client made exactly one request and sent the path unchanged.
            Assert.Equal("/wskk/lic/genlic/77", server.Paths.Single());
        }

        [Fact]
        public void ReplyIsReadOnlyWithTheServersSignature()
        {
            var cm = new Certs().CreateCertificateManager();
            // The payload is encrypted for the app certificate, as a server reply would be; only
            // the signature differs between the two replies below.
            byte[] data = cm.encrypt("{\"auth_key_serv\":\"klucz\",\"packId\":5}", "app");
            JObject Reply(byte[] signature) => new JObject
            {
                ["data_crypted"] = Convert.ToBase64String(data), ["id_ca"] = "app", ["id_cs"] = "serv",
                ["signature"] = Convert.ToBase64String(signature),
            };

            Assert.Equal(5, (int)new Client().Receive(Reply(cm.sign(data, "serv")))["packId"]);
            // The same data signed with the app key instead of the server key must fail signature
            // verification.
            var e = Assert.Throws<WebserviceException>(() => new Client().Receive(Reply(cm.sign(data, "app"))));
            Assert.Equal("Błąd weryfikacji podpisu!", e.Message);
        }

        [Fact]
        public void UnreadableReplyIsRefused()
        {
            using var notJson = new SklepServerStandIn();
            var ws = Build(notJson.Address);

            var e = Assert.Throws<WebserviceException>(() => ws.send(notJson.Address, null, false));
            Assert.Contains("nieczytelna", e.Message);
        }
        [Fact]
        public void IdentifierSymbolsAndImportIdsAreShapedForTheServer()
        {
            var ws = Build("http://127.0.0.1:9");

            Assert.Equal("mAtBpC", ws.PrepareSymbolForGenerateIdentifier("A|B|C"));
            // A symbol of only two parts gives null, while the three-part A|B|C above gives
            // mAtBpC.
            Assert.Null(ws.PrepareSymbolForGenerateIdentifier("A|B"));
            Assert.Equal("123", ws.RemoveSuffixFromImportId("123/L/DIT"));
        }
    }
}
