/*
 * Exchanges signed, encrypted JSON with a remote service over HTTP POST, and exposes fetched
 * orders as a list of XML nodes read through a movable cursor. Each endpoint method appends a path
 * to uriWebServiceOrder and calls send, which reaches SendJO. SendJO wraps the payload with
 * prepareDataToSendWithAuth, posts it, checks the outer status flags, unwraps the reply with
 * prepareDataFromReceiveWithAuth and checks the returned connection key. FetchNodes turns one
 * response into an XmlDocument whose root children become the nodes, and SetActiveNode picks the
 * node that every accessor reads. The order URI must be set before any endpoint call, and
 * FetchNodes must succeed before the accessors return data.
 */
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Text;
using DalbeBex.Common;
using DalbeBex.Logs;
using System.IO;
using DalbeBex.Diagnostic;
using DalbeBex.Webservice.Exceptions;
using DalbeBex.Language;
using DalbeBex.Insert.GT;
using System.Collections.Generic;
using System.Linq;
using DalbeBex.Insert.GT.Data.Kontrahent;
using DalbeBex.Insert.GT.Data.Zamowienia;
using DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints;

namespace DalbeBex.Webservice
{
    public class DitWebService : WebService, IXmlWebService, IOrdersWebService, IWebService, ILicAgreementWebService
    {
        /// <summary>
        /// Suffixes added by NumerOryginalny and stripped by RemoveSuffixFromImportId; for example,
        /// import id "123" becomes the original number "123/O/DIT".
        /// </summary>
        public static string NR_ORG_SUFFIX = "/DIT";
        public static string NR_ORG_SUFFIX_ORDER = "/O";
        public static string NR_ORG_SUFFIX_LIC_IDENTIFIER = "/L";

        /// <summary>
        /// Shared key sent as auth_key_app on every request; every decrypted response must carry
        /// the same value as auth_key_serv, or SendJO throws.
        /// </summary>
        protected readonly string authorizeConnectionKey;
        protected readonly IAppIdentifier appIdentifier;
        protected readonly ICertificateManagerFactory certificateManagerFactory;
        private readonly ILanguageDict languageDict;
        /// <summary>
        /// Base that every endpoint path is appended to through OriginalString. It stays null until
        /// SetOrderWebServiceUri runs, which Builder.Build always calls; an endpoint called earlier
        /// fails inside its try block and takes its logged-error return.
        /// </summary>
        private Uri uriWebServiceOrder = null;

        /// <summary>
        /// When true, requests carry appid and authorizationapp=true, and SendJO requires a status
        /// object and stores the returned appid and appkey through appIdentifier.
        /// </summary>
        protected bool _authorizationApp = false;
        /// <summary>
        /// Result of the last successful FetchNodes; xmlNodes holds its root element's children and
        /// iActiveNode indexes into them for all accessors.
        /// </summary>
        private XmlDocument xmlDocument;
        private XmlNodeList xmlNodes;
        private int iActiveNode;

        /// <summary>
        /// Protected, so callers get instances from Builder.Build, which validates these arguments;
        /// the constructor itself checks nothing and does not take the order URI.
        /// </summary>
        protected DitWebService(string authorizeConnectionKey, IAppIdentifier appIdentifier, ICertificateManagerFactory icmf, ILogFile logFile, ILanguageDict languageDict, bool authorizationApp) : base(logFile)
        {
            this.authorizeConnectionKey = authorizeConnectionKey;
            this.appIdentifier = appIdentifier;
            this.certificateManagerFactory = icmf;
            this.languageDict = languageDict;
            this._authorizationApp = authorizationApp;
        }

        /// <summary>
        /// general method to contact the webservice
        /// </summary>
        public JObject send(string uri, Dictionary<string, object> data, bool onlySecure)
        {
            // A malformed string makes the Uri constructor throw UriFormatException before any
            // network call.
            return send(new Uri(uri), data, onlySecure);
        }

        public JObject send(Uri uri, Dictionary<string, object> data, bool onlySecure)
        {
            // The dictionary becomes a JObject through JObject.FromObject; null is passed on and
            // SendJO replaces it with an empty object.
            return SendJO(uri, (data != null) ? JObject.FromObject(data) : null, onlySecure);
        }

        public JObject SendJO(string uri, JObject data, bool onlySecure)
        {
            return SendJO(new Uri(uri), data, onlySecure);
        }

        /// <summary>
        /// Core round trip shared by every endpoint; any failure is thrown to the caller, and the
        /// endpoint methods catch it and log it.
        /// </summary>
        public JObject SendJO(Uri uri, JObject data, bool onlySecure)
        {
            // An object is needed because prepareDataToSendWithAuth writes auth fields into it; a
            // JObject passed in by the caller is changed in place with those fields.
            if (data == null)
            {
                data = new JObject();
            }

            JObject dtResponse = null;
            try
            {

                //encrypt sended data
                string sended = prepareDataToSendWithAuth(data);
                // The Base64 envelope contains '+', '/' and '=', which would be corrupted in a
                // form-urlencoded body, so it is URL-encoded; the result is pure ASCII, so ASCII
                // encoding loses nothing.
                string outputUrlEncoded = System.Web.HttpUtility.UrlEncode(sended);

                //prepares data to sending
                string parameters = "data=" + outputUrlEncoded;
                byte[] postData = Encoding.ASCII.GetBytes(parameters);

                //call method to prepare webrequest
                HttpWebResponse webResponse = WebResponseSend(uri, "POST", "application/x-www-form-urlencoded", postData, onlySecure);

                //data receiving
                using (StreamReader readStream = new StreamReader(webResponse.GetResponseStream()))
                {
                    string received = readStream.ReadToEnd();
                    JObject data_json = null;
                    try
                    {
                        // A body that is not valid JSON is logged and replaced by a
                        // WebserviceException with a generic message, so the raw parse error does
                        // not reach the caller.
                        data_json = JsonConvert.DeserializeObject<JObject>(received);
                    }
                    catch (Exception e)
                    {
                        logFile.Report(System.Diagnostics.TraceEventType.Error, e);
                        throw new DalbeBex.Webservice.Exceptions.WebserviceException("Wystąpił błąd po stronie serwera. Odpowiedź serwera jest nieczytelna.");
                    }

                    // The outer envelope is checked before any decryption: a true flag under key
                    // "5" or "6" raises AuthorizationConnectionException, and a true
                    // ERR_ORDER_APP_TOO_OLD raises ApplicationVersionException.
                    JToken status = data_json["status"];
                    if (data_json["status"] != null)
                    {
                        if (status["5"] != null && (bool)status["5"] == true)
                        {
                            throw new AuthorizationConnectionException("Błąd podczas autoryzacji połączenia.");
                        }
                        if (status["6"] != null && (bool)status["6"] == true)
                        {
                            throw new AuthorizationConnectionException("Błąd podczas szyfrowania danych po stronie serwera.");
                        }
                        if (status?["ERR_ORDER_APP_TOO_OLD"] != null && (bool)status["ERR_ORDER_APP_TOO_OLD"])
                        {
                            // The exception text is the entry under the same key in
                            // status.message, read with Value<string>.
                            throw new DalbeBex.Webservice.Exceptions.ApplicationVersionException(status?["message"]?.Value<string>("ERR_ORDER_APP_TOO_OLD"));
                        }
                    }

                    // Reached only when no status flag threw; signature verification and
                    // decryption happen here.
                    dtResponse = prepareDataFromReceiveWithAuth(data_json);
                }

                // Runs for every response: a missing auth_key_serv, or one that String.Compare
                // does not rate equal to the local key, is rejected.
                if (dtResponse["auth_key_serv"] == null || String.Compare((string)dtResponse["auth_key_serv"], this.authorizeConnectionKey) != 0)
                {
                    throw new AuthorizationConnectionException("Błąd podczas autoryzacji połączenia.");
                }

                if (_authorizationApp == true)
                {
                    JToken status = dtResponse["status"];
                    // Fails when status is absent, or when "2" is true while "3" is missing or
                    // false. For example, {"2":true,"3":false} throws, {"2":true,"3":true} passes
                    // and {"2":false} passes.
                    if (status == null || (status["2"] != null && (bool)status["2"] == true && (status["3"] == null || (bool)status["3"] == false)))
                    {
                        throw new WebserviceException("Błąd podczas próby wygenerowania identyfikatora aplikacji.");
                    }

                    //store appkey
                    string appkey = (string)dtResponse["appkey"];
                    string appid = (string)dtResponse["appid"];
                    appIdentifier.SetAppId(appid);
                    appIdentifier.SetAppKey(appkey);
                }
            }
            catch (Exception)
            {
                throw;
            }

            // The decrypted payload is returned as is, still holding auth_key_serv; FetchNodes
            // strips it before building XML.
            return dtResponse;
        }

        /// <summary>
        /// Builds the outgoing form value. It adds the auth fields, serializes the payload as UTF-8
        /// JSON, encrypts it for the server certificate and signs the ciphertext with the app
        /// certificate. It then wraps both in a JSON envelope with the certificate ids and
        /// Base64-encodes that envelope.
        /// </summary>
        protected string prepareDataToSendWithAuth(JObject data)
        {
            if (this._authorizationApp == true)
            {
                data["authorizationapp"] = true;
                // The app id is read from appIdentifier on each call, so an id stored by an
                // earlier authorization response is the one sent.
                data["appid"] = this.appIdentifier.GetAppId();
            }
            else
            {
                data["authorizationapp"] = false;
            }
            data["auth_key_app"] = this.authorizeConnectionKey;
            data["app_version"] = appIdentifier.GetAppNameVersion();

            // A new manager is created on each call, so certificate choice follows whatever the
            // factory returns at that moment.
            CertificateManager cm = this.certificateManagerFactory.CreateCertificateManager();

            string textData = JsonConvert.SerializeObject(data);
            byte[] sData = Encoding.UTF8.GetBytes(textData);
            byte[] crypted = cm.encrypt(sData, cm.DefaultCertServ);
            // The signature covers the encrypted bytes, so the receiver can verify exactly what
            // was sent before decrypting.
            byte[] sign = cm.sign(crypted, cm.DefaultCertApp);

            string json = JsonConvert.SerializeObject(new Dictionary<string, object>()
                {
                    {"data_crypted", Convert.ToBase64String(crypted)},
                    {"id_ca", cm.DefaultCertApp},
                    {"id_cs", cm.DefaultCertServ},
                    {"signature", Convert.ToBase64String(sign)},
                });

            // The envelope is Base64-encoded as a whole, on top of the Base64 fields inside it.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }

        /// <summary>
        /// Mirror of prepareDataToSendWithAuth: it checks that the envelope fields exist, verifies
        /// the signature over the ciphertext against id_cs, and only then decrypts with id_ca. Both
        /// certificate ids are taken from the response itself.
        /// </summary>
        protected JObject prepareDataFromReceiveWithAuth(JObject objects)
        {
            if (objects["data_crypted"] == null)
            {
                throw new WebserviceException("Brak danych do odszyfrowania!");
            }
            if (objects["id_ca"] == null || objects["id_cs"] == null)
            {
                throw new WebserviceException("Brak informacji o kluczach szyfrujących!");
            }
            if (objects["signature"] == null)
            {
                throw new WebserviceException("Brak podpisu!");
            }

            CertificateManager cm = this.certificateManagerFactory.CreateCertificateManager();
            string cert_app_id = null;
            string cert_serv_id = null;
            cert_app_id = (string)objects["id_ca"];
            cert_serv_id = (string)objects["id_cs"];
            // Malformed Base64 makes Convert.FromBase64String throw FormatException, which passes
            // out through SendJO.
            byte[] encBuff = Convert.FromBase64String((string)objects["data_crypted"]);

            byte[] sign = Convert.FromBase64String((string)objects["signature"]);

            if (!cm.verifySignature(encBuff, sign, cert_serv_id))
            {
                throw new WebserviceException("Błąd weryfikacji podpisu!");
            }

            // Reached only after a valid signature, so unverified bytes are never decrypted.
            string json = cm.decrypt(encBuff, cert_app_id);

            return JsonConvert.DeserializeObject<JObject>(json);
        }



        public AsyncSendTask AsyncSend(string uri, Dictionary<string, object> data, bool onlySecure, Action<AsyncSendTask> onSuccess, Action<AsyncSendTask, Exception> onError)
        {
            // Hands the parsed URI and raw dictionary to AsyncSendTask together with this
            // instance, which reports the outcome through onSuccess or onError.
            return AsyncSendTask.BeginSend(this, new Uri(uri), data, onlySecure, onSuccess, onError);
        }

        public void FetchNode(string orderNumber, bool onlySecure)
        {
            // Single-order fetch is not offered here; every call throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Loads all orders into xmlDocument and xmlNodes. Errors are logged and not rethrown; on
        /// failure xmlNodes keeps its previous value, so callers should check NodesCount.
        /// </summary>
        public void FetchNodes(bool onlySecure)
        {
            // The dictionary is empty but not null, so the request still carries the auth fields
            // added in SendJO.
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                JObject root = new JObject();
                // Json.NET's DeserializeXmlNode turns the "?xml" property with "@version" and
                // "@standalone" into the XML declaration of the new document.
                root["?xml"] = new JObject();
                root["?xml"]["@version"] = "1.0";
                root["?xml"]["@standalone"] = "no";

                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/ins/orders");
                JObject dt = send(uri, data, onlySecure);

                // Without this removal the connection key would become one of the child nodes
                // counted by NodesCount.
                dt.Remove("auth_key_serv");

                root["root"] = dt;

                string js = JsonConvert.SerializeObject(root);

                // Each top-level payload property becomes a child of <root>, and a JSON array
                // becomes repeated elements; for example, "orders":[{...},{...}] yields two
                // <orders> nodes.
                xmlDocument = JsonConvert.DeserializeXmlNode(js);
                if (xmlDocument != null)
                {
                    xmlNodes = xmlDocument["root"].ChildNodes;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, false);
            }
        }

        public NodeType GetNodeType()
        {
            // The "state" text is compared exactly and is case-sensitive: "P" and "R" map to the
            // two known types, and any other value or no active node gives TypeUnknown.
            XmlNode node = GetActiveNode();
            if (node?["state"].InnerXml == "P")
            {
                return NodeType.TypeZgloszeniePlatnosci;
            }
            else if (node?["state"].InnerXml == "R")
            {
                return NodeType.TypeZgloszenieLicencji;
            }

            return NodeType.TypeUnknown;
        }

        public int NodesCount()
        {
            // Null until a FetchNodes call succeeds, so 0 is returned in that case.
            if (xmlNodes != null)
            {
                return xmlNodes.Count;
            }

            return 0;
        }

        public void SetActiveNode(int i)
        {
            // No range check here; an out-of-range index makes the XmlNodeList indexer return
            // null, so the accessors then return null.
            iActiveNode = i;
        }

        public XmlNode GetActiveNode()
        {
            return xmlNodes?[iActiveNode];
        }

        public bool ConfirmImportOrder(string user_id, string import_id, string kontrahent_symbol, bool onlySecure)
        {
            JObject dt = null;

            try
            {
                // Only import_id goes into the URL, and the body holds nothing but the auth fields
                // added by SendJO.
                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/ins/confirm/" + import_id);
                dt = send(uri, null, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return false;
            }

            // Any message collected from a false NO_ERRORS status counts as a failure.
            if (PrintErrorsIfExists(dt).Count > 0)
            {
                return false;
            }

            return true;
        }

        public bool PostConfirmImportOrder(string import_id, object kontrahent, object dokument, bool onlySecure)
        {
            JObject dt;

            try
            {
                // Same flow as ConfirmImportOrder, against the postconfirm path; kontrahent and
                // dokument are not sent.
                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/ins/postconfirm/" + import_id);
                dt = send(uri, null, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return false;
            }

            if (PrintErrorsIfExists(dt).Count > 0)
            {
                return false;
            }

            return true;
        }

        public string RemoveSuffixFromImportId(string importId)
        {
            // Removes every occurrence, not just a trailing one. For example, "123/O/DIT" becomes
            // "123/O" after the first Replace and "123" after the last. Callers in this class
            // check importId for null before calling.
            importId = importId.Replace(NR_ORG_SUFFIX, "");
            importId = importId.Replace(NR_ORG_SUFFIX_LIC_IDENTIFIER, "");
            importId = importId.Replace(NR_ORG_SUFFIX_ORDER, "");
            return importId;
        }

        public bool SetLicenseState(string importId, string state, bool onlySecure)
        {
            JObject dt;
            string importidnosuffix;
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();

                // A null id falls back to the active node's id from the last FetchNodes.
                if (importId == null)
                {
                    importidnosuffix = this.ImportId();
                }
                else
                {
                    //usuń sufix ze zmiennej
                    importidnosuffix = RemoveSuffixFromImportId(importId);
                }

                StringBuilder sb = new StringBuilder();
                // If stripping leaves an empty string, for example from "/DIT", the active node's
                // id is used instead; state is appended as a last path segment.
                sb.Append(uriWebServiceOrder.OriginalString).Append("/wskk/lic/setlicstat/").Append(String.IsNullOrEmpty(importidnosuffix) ? this.ImportId() : importidnosuffix).Append("/").Append(state);
                var uri = new Uri(sb.ToString());
                // data is never filled, so null is sent here and SendJO supplies an empty payload.
                dt = send(uri, (data.Count > 0) ? data : null, onlySecure);

                //jeżeli nie ma nowych informacji o statusie nie interesuj się niczym
                if (dt?["status"]?["ERR_LIC_GEN_ALREADY"] != null && dt["status"]["message"].Count() == 1)
                {
                    //licencja oczywiście już istnieje więc ok
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Apart from logging, MainActionInfo gets the localized license-error text so the
                // failure is visible to the user.
                Log.Instance.Exception(ex, true, true);
                Log.Instance.MainActionInfo = languageDict.GetText("txtGenerateLicenseError");
                return false;
            }

            if (PrintErrorsIfExists(dt).Count > 0)
            {
                return false;
            }

            return true;
        }

        public bool GenerateLicense(string importId, string notes, string invoiceNumber, bool onlySecure)
        {
            JObject dt;
            string importidnosuffix;
            try
            {
                // Optional fields are added only when non-empty. For example, notes "x" with an
                // empty invoiceNumber gives {"formData":{"notes":"x"}}, and two empty values give
                // a null payload.
                Dictionary<string, object> formData = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(notes))
                {
                    formData.Add("notes", notes);
                }

                if (!string.IsNullOrEmpty(invoiceNumber))
                {
                    formData.Add("invoiceNumber", invoiceNumber);
                }

                Dictionary<string, object> data = new Dictionary<string, object>();
                if (formData.Count > 0)
                {
                    data.Add("formData", formData);
                }

                if (importId == null)
                {
                    importidnosuffix = this.ImportId();
                }
                else
                {
                    //usuń sufix ze zmiennej
                    importidnosuffix = RemoveSuffixFromImportId(importId);
                }

                // Same id fallback as SetLicenseState; the id is the only path segment after
                // genlic.
                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/lic/genlic/" + (String.IsNullOrEmpty(importidnosuffix) ? this.ImportId() : importidnosuffix));
                dt = send(uri, (data.Count > 0) ? data : null, onlySecure);

                //jeżeli nie ma nowych informacji o statusie nie interesuj się niczym
                if (dt?["status"]?["ERR_LIC_GEN_ALREADY"] != null && dt["status"]["message"].Count() == 1)
                {
                    //licencja oczywiście już istnieje więc ok
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                Log.Instance.MainActionInfo = languageDict.GetText("txtGenerateLicenseError");
                return false;
            }

            if (PrintErrorsIfExists(dt).Count > 0)
            {
                return false;
            }

            return true;
        }

        public string PrepareSymbolForGenerateIdentifier(string symbol)
        {
            // Splits on the first character of Sfera.IDENTIFIER_SEPARATOR and needs exactly three
            // parts; otherwise it returns null. A null symbol throws.
            string[] ex = symbol.Split(Sfera.IDENTIFIER_SEPARATOR[0]);
            if (ex.Count() != 3)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder(15);
            // Parts "A", "B", "C" become "mAtBpC"; 15 is only the builder's starting capacity.
            sb.Append("m").Append(ex[0]).Append("t").Append(ex[1]).Append("p").Append(ex[2]);
            return sb.ToString();
        }

        public JToken[] GetLicenseIdentifierChain(string licenseIdentifier, GenerateIdentifiersType type, bool onlySecure)
        {
            JObject dt = null;

            try
            {
                // The enum's integer value selects the variant in the URL.
                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/ins/licenseIdentifierExchangeChain/" + ((int)(type)).ToString());

                var data = new Dictionary<string, object>
                {
                    { "license_identifier", licenseIdentifier }
                };

                dt = send(uri, data, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return null;
            }

            if (PrintErrorsIfExists(dt).Count > 0)
            {
                return null;
            }

            if (dt?["identifiers"] != null)
            {
                // Returns the requested identifier next to the server's identifiers, or null on
                // error or when identifiers is missing.
                return new JToken[] { licenseIdentifier, dt["identifiers"] };
            }

            return null;
        }

        public JToken[] GetPackIdentifiers(Int32 packId, GenerateIdentifiersType type, bool onlySecure)
        {
            JObject dt = null;

            try
            {
                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/ins/packidentifiers/" + ((int)(type)).ToString());

                var data = new Dictionary<string, object>
                {
                    { "packId", packId }
                };

                dt = send(uri, data, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return null;
            }

            if (PrintErrorsIfExists(dt).Count > 0)
            {
                return null;
            }

            if (dt?["identifiers"] != null)
            {
                // Same pair shape as GetLicenseIdentifierChain, with the pack id first.
                return new JToken[] { packId, dt["identifiers"] };
            }

            return null;
        }

        /// <summary>
        /// Builds one form entry per position, keyed by its converted symbol with its quantity as
        /// value, then adds the extra parameters into the same dictionary. A duplicate key, or a
        /// null key from a symbol without three parts, makes Add throw; that is caught and the
        /// method returns null.
        /// </summary>
        public JToken[] GenerateIdentifiers(List<object> pozycje, List<KeyValuePair<string, object>> parameters, GenerateIdentifiersType type, bool onlySecure)
        {
            JObject dt = null;

            try
            {
                Dictionary<string, object> formData = new Dictionary<string, object>();

                // Positions are bound dynamically and must expose TowarSymbol and Ilosc at run
                // time, or a binder exception leads to the null return.
                foreach (dynamic poz in pozycje)
                {
                    formData.Add(PrepareSymbolForGenerateIdentifier(poz.TowarSymbol), poz.Ilosc);
                }

                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    formData.Add(parameter.Key, parameter.Value);
                }

                var data = new Dictionary<string, object>
                {
                    { "formData", formData },
                };

                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/ins/generateidentifiers/" + ((int)(type)).ToString());
                dt = send(uri, data, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return null;
            }

            if (PrintErrorsIfExists(dt).Count > 0)
            {
                return null;
            }

            // Succeeds only when the response has both packId and identifiers, returned in that
            // order.
            if (dt?["identifiers"] != null && dt?["packId"] != null)
            {
                return new JToken[] { dt["packId"], dt["identifiers"] };
            }

            return null;
        }

        public JToken[] GenerateIdentifiers(List<object> pozycje, string notes, string invoiceNumber, GenerateIdentifiersType type, bool onlySecure)
        {
            // Unlike GenerateLicense, notes and invoiceNumber are always added, even when null or
            // empty.
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            KeyValuePair<string, object> kvpNote = new KeyValuePair<string, object>("notes", notes);
            parameters.Add(kvpNote);
            KeyValuePair<string, object> kvpInvoice = new KeyValuePair<string, object>("invoiceNumber", invoiceNumber);
            parameters.Add(kvpInvoice);
            return GenerateIdentifiers(pozycje, parameters, type, onlySecure);
        }

        public JObject GetLicense(string importId, bool onlySecure)
        {
            JObject dt;

            try
            {
                // Only the text before the first '/' is sent, so "123/L" requests "123"; a null
                // importId throws inside the try and returns null.
                string[] importIdExploded = importId.Split('/');

                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/lic/getlic/" + importIdExploded[0]);
                dt = send(uri, null, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return null;
            }

            // Errors are shown through MainActionInfo, but the response is returned anyway, so
            // callers must check its status themselves.
            PrintErrorsIfExists(dt);

            return dt;
        }

        public JObject GetPriceList(bool onlySecure)
        {
            JObject dt;

            try
            {
                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/lic/pricelist");
                dt = send(uri, null, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return null;
            }

            // As in GetLicense, the response is returned even when it reports errors.
            PrintErrorsIfExists(dt);

            return dt;
        }

        public JObject GetModuleList(bool onlySecure)
        {
            JObject dt;

            try
            {
                var uri = new Uri(uriWebServiceOrder.OriginalString + "/wskk/lic/getmod");
                dt = send(uri, null, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return null;
            }

            // As in GetLicense, the response is returned even when it reports errors.
            PrintErrorsIfExists(dt);

            return dt;
        }

        /// <summary>
        /// Collects server messages only when status.NO_ERRORS is present and false; a missing flag
        /// or a null root gives an empty dictionary, which counts as success. For example,
        /// {"NO_ERRORS":false,"message":{"E1":"a","E2":"b"}} yields two entries and leaves
        /// MainActionInfo at "b".
        /// </summary>
        private Dictionary<string, string> PrintErrorsIfExists(JObject root)
        {
            Dictionary<string, string> dt = new Dictionary<string, string>();

            if (root != null && root["status"]?["NO_ERRORS"]?.ToObject<bool>() == false)
            {
                foreach (JToken data in root?["status"]?["message"])
                {
                    // Each message entry must be a property of an object; the cast fails on any
                    // other token shape.
                    JProperty joData = (JProperty)data;
                    Log.Instance.MainActionInfo = joData.Value.ToObject<string>();
                    dt.Add(joData.Name, joData.Value.ToObject<string>());
                }

                return dt;
            }

            return dt;
        }

        public bool IsFirma()
        {
            // The active node counts as a company only when both the tax number and the invoice
            // name are non-blank.
            if (String.IsNullOrWhiteSpace(xmlNodes?[iActiveNode]?["invoiceNIP"]?.InnerXml) || String.IsNullOrWhiteSpace(xmlNodes?[iActiveNode]?["invoiceName"]?.InnerXml))
            {
                return false;
            }
            return true;
        }

        public bool IsAnonimowy()
        {
            return false;
        }

        public string ImportId()
        {
            // Same "id" element as UserId; null when there is no active node or no such element.
            return xmlNodes?[iActiveNode]?["id"]?.InnerXml;
        }

        public string UserId()
        {
            return xmlNodes?[iActiveNode]?["id"]?.InnerXml;
        }

        public string NumerOryginalny()
        {
            // For example, id "123" gives "123/O/DIT"; RemoveSuffixFromImportId reverses this.
            return ImportId() + DitWebService.NR_ORG_SUFFIX_ORDER + DitWebService.NR_ORG_SUFFIX;
        }

        public string MessageIfError()
        {
            // The original number serves as the identifying text for error reports.
            return NumerOryginalny();
        }

        public string KontrahentSymbol()
        {
            return null;
        }

        public string KontrahentImie()
        {
            // A blank or missing first name gives WebService.NO_DATA instead of null;
            // KontrahentNazwisko follows the same rule.
            string imie = xmlNodes?[iActiveNode]?["contactFirstName"]?.InnerXml;
            if (!string.IsNullOrWhiteSpace(imie))
            {
                return imie;
            }

            return WebService.NO_DATA;
        }

        public string KontrahentNazwisko()
        {
            string nazwisko = xmlNodes?[iActiveNode]?["contactSurname"]?.InnerXml;
            if (!string.IsNullOrWhiteSpace(nazwisko))
            {
                return nazwisko;
            }

            return WebService.NO_DATA;
        }

        public string Numer()
        {
            return xmlNodes?[iActiveNode]?["numer"]?.InnerXml;
        }

        public string KontrahentEmail()
        {
            return xmlNodes?[iActiveNode]?["contactEmail"]?.InnerXml;
        }

        public string KontrahentNip()
        {
            return xmlNodes?[iActiveNode]?["invoiceNIP"]?.InnerXml;
        }

        public string GetName()
        {
            return "DIT";
        }

        public ECDK CheckDataKontrahent(object oKon)
        {
            // Decides whether the existing contractor object matches the active order;
            // ICDK_NipObcy means a mismatch.
            var xmlNode = GetActiveNode();

            // sprawdzamy danea kontrahenta
            if (!string.IsNullOrEmpty(xmlNode?["invoiceName"]?.InnerText)) //kupujący wpisał dane firmy – sprawdzamy NIP
            {
                if (!string.IsNullOrEmpty(xmlNode?["invoiceNIP"]?.InnerText))  //NIP != null
                {
                    // Spaces and hyphens are removed on both sides before comparing, so "123-456
                    // 78" matches "12345678"; the comparison is ordinal and case-sensitive.
                    if ((string)((dynamic)oKon)?.NIP.Replace(" ", "").Replace("-", "") != xmlNode?["invoiceNIP"].InnerText.Replace(" ", "").Replace("-", ""))
                    { //NIP (kontrahenta z GT) różne od NIP (kontrahenta z pola xml np. pobranego ze sklepu
                        return ECDK.ICDK_NipObcy;
                    }
                    return ECDK.ICDK_OK;
                }
            }

            //brak danych firmy lub NIP – sprawdzamy dane osobowe (imię, nazwisko)
            string[] imieNazwisko = CommonFunctions.splitImieNazwisko(xmlNode?["contactName"]?.InnerXml);
            string nazwisko = ((dynamic)oKon).OsobaNazwisko.ToLower();

            // Both names are compared lowercased, and a difference in either one is a mismatch.
            if ( //dane różnić się mogą albo imieniem, albo nazwiskiem:
                nazwisko != imieNazwisko[1].ToLower()
                || (((dynamic)oKon).OsobaImie.ToLower() != imieNazwisko[0].ToLower())
            )
            {
                return ECDK.ICDK_NipObcy;
            }
            return ECDK.ICDK_OK;
        }

        public void SetOrderWebServiceUri(Uri uri)
        {
            // Replaces the base for all later endpoint calls; the cached nodes are left as they
            // are.
            this.uriWebServiceOrder = uri;
        }

        public void SetOrderWebServiceUri(string uri)
        {
            SetOrderWebServiceUri(new Uri(uri));
        }

        public IKontrahentDataFiller GetKontrahentDataFiller()
        {
            // The filler gets this instance and so reads from whichever node is active when it
            // runs.
            return new DitKontrahentDataFiller(this);
        }

        public IZamowienieDataFiller GetZamowienieDataFiller()
        {
            return new DitZamowieniaDataFiller(this, base.logFile, this.languageDict);
        }

        public IPickupPoint GetPickupPoint()
        {
            return null;
        }

        /// <summary>
        /// Fluent builder; its fields are public and can also be set directly, and Build checks
        /// only some of them.
        /// </summary>
        public class Builder
        {
            private Uri uriWebServiceOrder = null;
            public bool authorizationApp = false;
            public string authorizeConnectionKey;
            public IAppIdentifier appIdentifier;
            public ICertificateManagerFactory certificateManagerFactory;

            public ILanguageDict LanguageDict;
            public ILogFile LogFile;

            public Builder SetUriWebServiceOrder(string uri)
            {
                this.SetUriWebServiceOrder(new Uri(uri));
                return this;
            }

            public Builder SetUriWebServiceOrder(Uri uri)
            {
                this.uriWebServiceOrder = uri;
                return this;
            }

            public Builder SetAuthorizationApp(bool authorizationApp)
            {
                this.authorizationApp = authorizationApp;
                return this;
            }

            public Builder SetAuthorizeConnectionKey(string authorizeConnectionKey)
            {
                this.authorizeConnectionKey = authorizeConnectionKey;
                return this;
            }

            public Builder SetAppIdentifier(IAppIdentifier appIdentifier)
            {
                this.appIdentifier = appIdentifier;
                return this;
            }

            public Builder SetCertificateManagerFactory(ICertificateManagerFactory certificateManagerFactory)
            {
                this.certificateManagerFactory = certificateManagerFactory;
                return this;
            }

            public Builder SetLanguageDict(ILanguageDict languageDict)
            {
                LanguageDict = languageDict;
                return this;
            }

            public Builder SetLogFile(ILogFile logFile)
            {
                LogFile = logFile;
                return this;
            }

            public DitWebService Build()
            {
                // The URI, certificate factory and app identifier must be non-null, and the
                // connection key must be non-blank; LanguageDict and LogFile are not checked. Each
                // failure throws ArgumentException with the field's name as its message.
                if (this.uriWebServiceOrder == null || string.IsNullOrWhiteSpace(this.uriWebServiceOrder.ToString()))
                {
                    throw new ArgumentException(nameof(this.uriWebServiceOrder));
                }

                if (this.certificateManagerFactory == null)
                {
                    throw new ArgumentException(nameof(this.certificateManagerFactory));
                }

                if (this.appIdentifier == null)
                {
                    throw new ArgumentException(nameof(this.appIdentifier));
                }

                if (string.IsNullOrWhiteSpace(this.authorizeConnectionKey))
                {
                    throw new ArgumentException(nameof(this.authorizeConnectionKey));
                }

                DitWebService ditws = new DitWebService(
                    authorizeConnectionKey: this.authorizeConnectionKey, appIdentifier: this.appIdentifier,
                    icmf: certificateManagerFactory, logFile: this.LogFile, languageDict: this.LanguageDict, authorizationApp: this.authorizationApp
                );
                // The constructor takes no URI, so it is set here, which lets endpoint calls work
                // on the returned instance.
                ditws.SetOrderWebServiceUri(this.uriWebServiceOrder);

                return ditws;
            }
        }
    }
}
