using System;
using System.IO;
using System.Text;
using BridaZa.Properties;
using BridaZa.Properties.Config;
using BridaZa.WebserviceManager.Exceptions;
using DalbeBex.Diagnostic;
using DalbeBex.Language;
using DalbeBex.Webservice;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BridaZa.WebserviceManager.Workers
{
    /// <summary>
    /// The program's client of the licence, order and price-list web services: DalbeBex's
    /// DitWebService with the program's identity and certificates. Orders and licences moved by
    /// file instead of by the network carry the same encrypted and signed envelope, inside the
    /// file frame that LicComFile reads (app, fver, cont, datac).
    /// </summary>
    public class BridazaWebservice : DitWebService
    {
        public const int FILE_VERSION = 1;

        /// <summary>
        /// The key the program and the server share and the program's certificates
        /// (WebserviceManager's CertificateManager lists them) are the maker's and are not in the
        /// repository: no key is sent and the certificate manager holds no certificate, so every
        /// request and file fails to encrypt or is refused, and no licence is issued.
        /// </summary>
        public BridazaWebservice(IBridaZaConfig config, ILogFile logFile, ILanguageDict languageDict, bool authorizationApp)
            : base(null, new ProgramIdentifier(), new ProgramCertificates(), logFile, languageDict, authorizationApp)
        {
        }

        /// <summary>
        /// Writes the data for offline transfer; contentType 'O' is an order, 'L' licences, 'P' a
        /// price list.
        /// </summary>
        public void SaveToFile(string filePath, JObject data, char contentType)
        {
            var file = new JObject
            {
                ["app"] = "BridaZa",
                ["fver"] = FILE_VERSION,
                ["cont"] = ContentTag(contentType),
                ["datac"] = prepareDataToSendWithAuth(data ?? new JObject())
            };
            File.WriteAllText(filePath, file.ToString(Formatting.None), Encoding.UTF8);
        }

        /// <summary>
        /// Reads a file written by the server (or by SaveToFile) and gives its data once the
        /// server's signature and the connection key check out.
        /// </summary>
        public void LoadFromFile(string filePath, out JObject data)
        {
            JObject file = JObject.Parse(File.ReadAllText(filePath));
            if ((string)file["app"] != "BridaZa")
                throw new FileFormatException("(#BLC1) Nieprawidłowy format pliku!");
            if (((int?)file["fver"] ?? 0) > FILE_VERSION)
                throw new FileFormatException("(#BLC2) Nieobsługiwany format pliku!");
            string envelope = (string)file["datac"] ?? throw new FileFormatException("(#BLC3) Nieobsługiwany format pliku!");
            data = prepareDataFromReceiveWithAuth(JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(envelope))));
            if (data["auth_key_serv"] == null || string.Compare((string)data["auth_key_serv"], this.authorizeConnectionKey) != 0)
                throw new AuthorizationConnectionException("Błąd podczas autoryzacji połączenia.");
        }

        private static string ContentTag(char contentType)
        {
            switch (char.ToUpperInvariant(contentType))
            {
                case 'O': return "order";
                case 'L': return "lic";
                case 'P': return "prili";
                default: throw new ArgumentOutOfRangeException(nameof(contentType));
            }
        }

        /// <summary>
        /// The application id and key the server gives the program, kept in the user's settings.
        /// </summary>
        private class ProgramIdentifier : IAppIdentifier
        {
            public void SetAppId(string appid)
            {
                Settings.Default.WSAppId = appid;
                Settings.Default.Save();
            }

            public void SetAppKey(string appkey)
            {
                Settings.Default.WSAppKey = appkey;
                Settings.Default.Save();
            }

            public string GetAppId() => Settings.Default.WSAppId;

            public string GetAppKey() => Settings.Default.WSAppKey;

            public string GetAppNameVersion() => "BridaZa " + typeof(BridazaWebservice).Assembly.GetName().Version;
        }

        private class ProgramCertificates : ICertificateManagerFactory
        {
            public CertificateManager CreateCertificateManager()
            {
                return new CertificateManager { DefaultCertApp = "h4f7gy", DefaultCertServ = "ev0o54" };
            }
        }
    }
}
