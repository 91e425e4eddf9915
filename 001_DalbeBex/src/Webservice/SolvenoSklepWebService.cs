/*
 * Fetches shop orders or changed order statuses over HTTP as XML, then exposes the fields of one
 * "dokument" element at a time to the importers. Every request builds on the URI passed to
 * SetOrderWebServiceUri, so that must be called first. Each fetch POSTs, parses the reply, throws
 * if it carries an "error" element, and stores the document and its "dokument" nodes in shared
 * fields. Callers then choose a node with SetActiveNode, and the accessors read that node. Status
 * and confirmation calls send query-string actions and turn the reply into true or false through
 * CheckIfAnsOK.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using DalbeBex.Diagnostic;
using System.IO;
using System.Net;
using DalbeBex.Common;
using DalbeBex.Logs;
using DalbeBex.Insert.GT;
using DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints;
using System.Xml.Schema;
using DalbeBex.Insert.GT.Data.Kontrahent;
using DalbeBex.Insert.GT.Data.Zamowienia;
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Language;

namespace DalbeBex.Webservice
{
    public class SolvenoSklepWebService : WebService, IXmlWebService, IOrdersWebService, IWebService, IStatusSynchronizeWebService
    {
        public static string TYP_DOKUMENTU_FAKTURA = "faktura";
        public static string TYP_DOKUMENTU_PARAGON = "paragon";
        /// <summary>
        /// NumerOryginalny appends this to dok_Numer, so "123" becomes "123/KL".
        /// </summary>
        private static readonly string NR_ORG_SUFFIX = "/KL";
        /// <summary>
        /// Set to the result of the last successful fetch; NodesCount uses it together with
        /// xmlNodes as a guard.
        /// </summary>
        private XmlDocument xmlDocument;
        /// <summary>
        /// The "dokument" elements of the last successful fetch, read by every accessor at index
        /// iActiveNode; a failed fetch leaves the previous list in place.
        /// </summary>
        private XmlNodeList xmlNodes;
        private Uri uri;
        private const string actionGet = "&action=GET";
        /// <summary>
        /// No fetch resets this index, so callers set it again after each fetch.
        /// </summary>
        int iActiveNode;
        IImportedTextDecoder importedTextDecoder;
        private readonly ILanguageDict languageDict;

        public SolvenoSklepWebService(IImportedTextDecoder importedTextDecoder, ILogFile logFile, ILanguageDict languageDict) : base(logFile)
        {
            this.importedTextDecoder = importedTextDecoder;
            this.languageDict = languageDict;
        }

        XmlDocument FetchNodes(Uri _uri, bool onlySecure)
        {
            return FetchNodes(_uri, null, onlySecure);
        }

        /// <summary>
        /// Post data is joined as key=value pairs with '&amp;' and is not escaped here, so callers
        /// pass values that are already escaped. Without post data, the POST has no body. LoadXml
        /// throws on a malformed reply, and an "error" element anywhere in the reply becomes an
        /// exception such as "Error code: 5 Error msg: x". In both cases xmlNodes keeps its earlier
        /// value.
        /// </summary>
        XmlDocument FetchNodes(Uri _uri,Dictionary<string,string> postData, bool onlySecure)
        {
            WebResponse ws = null;
            var xml = new XmlDocument();

            try
            {
                string postDataString = "";
                if (postData != null)
                {
                    List<string> postParts = new List<string>(postData.Count);
                    foreach(var r in postData)
                    {
                        postParts.Add(r.Key + "=" + r.Value);
                    }

                    postDataString = string.Join("&", postParts);

                    // ASCII encoding replaces any non-ASCII character with '?', so values must
                    // already be percent-escaped, as the Base64 payload built for the status fetch
                    // is.
                    var bytes = Encoding.ASCII.GetBytes(postDataString);

                    ws = WebResponseSend(_uri, "POST", "application/x-www-form-urlencoded", bytes, onlySecure);
                } else
                {
                    ws = WebResponseSend(_uri, "POST", "application/x-www-form-urlencoded", null, onlySecure);

                }

                using (var stream = new StreamReader(ws.GetResponseStream()))
                {
                    var xmlstring = stream.ReadToEnd();
                    xml.LoadXml(xmlstring);
                }

                if (xml != null)
                {
                    var xmlError = xml.GetElementsByTagName("error");
                    var xmlMsg = xml.GetElementsByTagName("msg");

                    if (xmlError.Count > 0)
                    {
                        StringBuilder errorth = new StringBuilder();

                        errorth.Append("Error code: ").Append(xmlError.Item(0).InnerText);

                        if (xmlMsg.Count > 0)
                        {
                            errorth.Append(" Error msg: ").Append(xmlMsg.Item(0).InnerText);
                        }

                        throw new Exception(errorth.ToString());
                    }

                    // GetElementsByTagName searches the whole tree in document order, so nested
                    // "dokument" elements are included too.
                    xmlNodes = xml.GetElementsByTagName("dokument");
                }
            }
            catch (Exception)
            {
                throw;
            }
            return xml;
        }

        /// <summary>
        /// The string list is JSON-serialized, UTF-8 encoded, Base64-encoded and then escaped,
        /// because Base64 can contain '+', '/' and '='. For example, ["a"] becomes WyJhIl0= and is
        /// sent as WyJhIl0%3D.
        /// </summary>
        void IStatusSynchronizeWebService.FetchNodes(int days, List<string> additionalObjectToGet, bool onlySecure)
        {
            try
            {
                // Parameters are appended with '&', so they end up in the query only if the
                // configured URI already has one.
                var _uri = new Uri(uri.AbsoluteUri.ToString() + "&action=changedstatus&days=" + days.ToString());

                var fetchNodeByDays = Convert.ToBase64String(Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(additionalObjectToGet)));

                xmlDocument = FetchNodes(_uri, new Dictionary<string,string>()
                {
                    {"additionalObjectToGetParam", Uri.EscapeDataString(fetchNodeByDays) }
                }, onlySecure);
            }
            catch (Exception)
            {
                throw;
            }
        }

        void IStatusSynchronizeWebService.FetchNodes()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The orders fetch POSTs the configured URI unchanged, with no body.
        /// </summary>
        void IOrdersWebService.FetchNodes(bool onlySecure)
        {
            try
            {
                xmlDocument = FetchNodes(uri, onlySecure);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void FetchNode(string orderNumber, bool onlySecure)
        {
            try
            {
                // The order number goes through the same UTF-8, Base64 and escape steps; a null
                // number throws inside GetBytes.
                var uriNumer = new Uri(uri.AbsoluteUri.ToString() + "&orderNumber=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(orderNumber))));
                xmlDocument = FetchNodes(uriNumer, onlySecure);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region implementacja IOrdersWebService

        /// <summary>
        /// A missing node or missing node_type element gives null, which fails TryParse and raises
        /// FormatException. A number that NodeType does not define raises a plain Exception
        /// instead.
        /// </summary>
        public NodeType GetNodeType()
        {
            int intNodeType;
            if (!int.TryParse(this.xmlNodes?[iActiveNode]?["node_type"]?.InnerXml, out intNodeType))
            {
                throw new FormatException("node_type is not a number");
            }

            if (Enum.IsDefined(typeof(NodeType), intNodeType))
            {
                return (NodeType)intNodeType;
            }

            throw new Exception("Wrong node type value");
        }

        public int InsertDokId()
        {
            int dokId;
            if (int.TryParse(this.xmlNodes?[iActiveNode]?["dok_KluczObcy"]?.InnerXml, out dokId))
            {
                return dokId;
            }

            throw new FormatException("dok_KluczObcy is not a number");
        }

        /// <summary>
        /// Returns 0 until a fetch has succeeded, then the number of "dokument" elements.
        /// </summary>
        public int NodesCount()
        {
            if (this.xmlDocument != null && this.xmlNodes != null)
            {
                return this.xmlNodes.Count;
            }
            return 0;
        }

        public string StatusVM()
        {
            return this.xmlNodes?[iActiveNode]?["order_status"]?.InnerXml;
        }

        public string LastSynchronizedStatusVM()
        {
            return this.xmlNodes?[iActiveNode]?["last_synchronized_order_status"]?.InnerXml;
        }

        public string ModifiedOn()
        {
            return this.xmlNodes?[iActiveNode]?["modified_on"]?.InnerXml;
        }

        /// <summary>
        /// There is no bounds check; the XmlNodeList indexer returns null for an out-of-range
        /// index, so the accessors then return null.
        /// </summary>
        public void SetActiveNode(int i)
        {
                iActiveNode = i;
            
        }

        public XmlNode GetActiveNode()
        {
            return this.xmlNodes?[iActiveNode];
        }

        /// <summary>
        /// A reply counts as success when it is exactly ANS_OK, or when the slice taken by
        /// UniversalFunctions.SubstringWE(str, 2, 7) equals ANS_OK.
        /// </summary>
        bool CheckIfAnsOK(string str)
        {
            if (str == "ANS_OK")
            {
                return true;
            }
            else if (UniversalFunctions.SubstringWE(str, 2, 7) == "ANS_OK")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// status and dok_id are concatenated without escaping. Any exception from the request is
        /// logged and becomes false, so callers see a failure only through the return value.
        /// </summary>
        public bool SetStatus(string status, string dok_id, bool onlySecure)
        {

            string response = string.Empty;
            try
            {

                var uriStatusID = new Uri(uri.AbsoluteUri + "&action=status&dok_Status=" + status + "&dok_Id=" + dok_id);

                response = StringSend(uriStatusID, "POST", "application/x-www-form-urlencoded", null, onlySecure);
            }
            catch (Exception er)
            {
                Log.Instance.Exception(er, true, true);
                return false;
            }

            return CheckIfAnsOK(response);
        }

        /// <summary>
        /// Works like SetStatus: values are added unescaped, any exception is logged as false, and
        /// otherwise the result comes from CheckIfAnsOK.
        /// </summary>
        public bool ConfirmStatusChanged(string import_id, string status, bool onlySecure)
        {
            string response = string.Empty;
            try
            {

                var uriStatusID = new Uri(uri.AbsoluteUri + "&action=confirmchangedstate&dok_Id=" + import_id + "&status=" + status);

                response = StringSend(uriStatusID, "POST", "application/x-www-form-urlencoded", null, onlySecure);
            }
            catch (Exception er)
            {
                Log.Instance.Exception(er, true, true);
                return false;
            }

            return CheckIfAnsOK(response);
        }

        public bool ConfirmImportOrder(string user_id, string import_id, string kontrahent_symbol, bool onlySecure)
        {
            string response = string.Empty;
            try
            {

                // dok_KluczObcy is always sent as 0 and komunikat always empty; the real key is
                // sent afterwards by PostConfirmImportOrder.
                var uriStatusID = new Uri(uri.AbsoluteUri + "&action=set_subiekt_data&dok_KluczObcy=0&dok_Id=" + import_id + "&user_id=" + user_id + "&komunikat=&kontrahent_symbol=" + kontrahent_symbol);

                response = StringSend(uriStatusID, "POST", "application/x-www-form-urlencoded", null, onlySecure);
            }
            catch (Exception er)
            {
                Log.Instance.Exception(er, true, true);
                return false;
            }

            return CheckIfAnsOK(response);
        }

        public bool PostConfirmImportOrder(string import_id, dynamic kontrahent, dynamic dokument, bool onlySecure)
        {
            string response = string.Empty;
            try
            {
                // dokument.Identyfikator is bound at run time inside the try, so a missing member
                // is also logged and returns false.
                Uri uriKluczObcy = new Uri(uri.AbsoluteUri + "&action=change_kluczobcy&dok_KluczObcy=" + dokument.Identyfikator + "&dok_Id=" + import_id);

                response = StringSend(uriKluczObcy, "POST", "application/x-www-form-urlencoded", null, onlySecure);
            }
            catch (Exception er)
            {
                Log.Instance.Exception(er, true, true);
                return false;
            }

            return CheckIfAnsOK(response);
        }

        /// <summary>
        /// Only the exact value "paragon" means not a company; a missing node or field gives true.
        /// </summary>
        public bool IsFirma()
        {
            if (this.xmlNodes?[iActiveNode]?["f_TypDokumentu"]?.InnerXml == TYP_DOKUMENTU_PARAGON)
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
            return this.xmlNodes?[iActiveNode]?["dok_Id"]?.InnerXml;
        }

        /// <summary>
        /// User_id ustawia sklep aby móc przypisać do danego uzytkownika
        /// </summary>
        public string UserId()
        {
            return this.xmlNodes?[iActiveNode]?["user"]?["u_Id"]?.InnerXml;
        }

        public string NumerOryginalny()
        {
            // A missing dok_Numer still yields "/KL", because null concatenates as empty.
            return this.xmlNodes?[iActiveNode]?["dok_Numer"]?.InnerXml + NR_ORG_SUFFIX;
        }

        public string MessageIfError()
        {
            return NumerOryginalny();
        }

        public string KontrahentSymbol()
        {
            return this.xmlNodes?[iActiveNode]?["vm_insgetsymbol"]?.InnerXml;
        }

        public string KontrahentImie()
        {
            return this.xmlNodes?[iActiveNode]?["user"]?["u_Imie"]?.InnerXml;
        }

        public string KontrahentNazwisko()
        {
            return this.xmlNodes?[iActiveNode]?["user"]?["u_Nazwisko"]?.InnerXml;
        }

        public string KontrahentEmail()
        {
            return this.xmlNodes?[iActiveNode]?["user"]?["u_User"]?.InnerXml;
        }

        public  string KontrahentNip()
        {
            return this.xmlNodes?[iActiveNode]?["f_NIP"]?.InnerXml;
        }

        #endregion

        #region implementacja IWebService

        /// <summary>
        /// Intentionally does nothing for this shop.
        /// </summary>
        public void InsertZamowienieDataWithSubiekt(ISfera sfera, dynamic suDok)
        {
        }

        public string GetName()
        {
            return "Solveno";
        }

        public void SetOrderWebServiceUri(string uri)
        {
            SetOrderWebServiceUri(new Uri(uri));
        }

        /// <summary>
        /// Until this is called, uri is null and every fetch or status call throws
        /// NullReferenceException.
        /// </summary>
        public void SetOrderWebServiceUri(Uri uri)
        {
            this.uri = uri;
        }

        #endregion

        #region Implementacja IXmlWebService

        public IKontrahentDataFiller GetKontrahentDataFiller()
        {
            // Each call makes a new filler that wraps this service and the shared text decoder.
            return new SolvenoKontrahentDataFiller(this).SetTextDecoder(this.importedTextDecoder);
        }

        public IZamowienieDataFiller GetZamowienieDataFiller()
        {
            return new SolvenoSklepZamowienieDataFiller(this, this.languageDict).SetTextDecoder(this.importedTextDecoder);
        }

        public bool SetLicenseState(string importId, string state, bool onlySecure)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Ranks are not in enum order; for example, Zrealizowane (20) outranks ZrealizowaneWyslane
        /// (14). A null status ranks -1, below every known status, and an unlisted value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private int StatusVmImportance(int? status)
        {
            if (!status.HasValue)
            {
                return -1;
            }

            switch (status)
            {
                case (int)OrderStatus.NowyPrzyjete: return 1;
                case (int)OrderStatus.Anulowane: return 10;
                case (int)OrderStatus.AnulowaneBrakTowaru: return 120;
                case (int)OrderStatus.AnulowaneUsuniete: return 121;
                case (int)OrderStatus.Zrealizowane: return 20;
                case (int)OrderStatus.ZrealizowaneWyslane: return 14;
                case (int)OrderStatus.NowyWRealizacji: return 5;
                case (int)OrderStatus.ZwroconeCzesciowo: return 140;
                case (int)OrderStatus.ZwroconeCalosc: return 145;
                case (int)OrderStatus.Oczekiwanie: return 17;
                case (int)OrderStatus.ZrealizowanePotwierdzoneSap: return 15;
                case (int)OrderStatus.Storno: return 16;
                default: throw new ArgumentOutOfRangeException("Nie rozpoznano statusu '" + status + "'");
            }
        }

        /// <summary>
        /// Returns -1 when status1 ranks higher, 0 when they are equal and 1 when status2 ranks
        /// higher. For example, Anulowane against NowyPrzyjete gives 10 &gt; 1, so -1, while null
        /// against NowyPrzyjete gives -1 &lt; 1, so 1.
        /// </summary>
        public int CheckStatusVMImportance(int? status1, int? status2)
        {
            int i1 = StatusVmImportance(status1);
            int i2 = StatusVmImportance(status2);

            if (i1 > i2)
            {
                return -1;
            }
            else if (i1 == i2)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        public ECDK CheckDataKontrahent(dynamic oKon)
        {
     
            // The NIP comparison applies only when both f_Nazwa and f_NIP are non-empty, because
            // the two ifs are nested. A company name without a NIP falls through to the person
            // check.
            var dokument = GetActiveNode();
            // brak nazwy firmy dla nie zarejestrowanego użytkownika - powinien być traktowany jako kontrahent inny
            if(!string.IsNullOrEmpty(dokument?["f_Nazwa"]?.InnerText))
            if (!string.IsNullOrEmpty(dokument?["f_NIP"]?.InnerText))
            {
                // Spaces and hyphens are removed on both sides, so "123-456 78" matches
                // "12345678".
                string nipFromShop = oKon?.NIP.Replace(" ", "").Replace("-", "");
                var nipFromXml = dokument?["f_NIP"].InnerText.Replace(" ", "").Replace("-", "");
                if (nipFromShop != nipFromXml)
                {
                    return ECDK.DKNieDopasowany;
                }

                return ECDK.DKDopasowany;
            }

            // The surname and then the first name are compared in lower case with user/u_Nazwisko
            // and user/u_Imie. A missing element gives null, which never equals a string, so it
            // counts as not matched.
            var nazwiskoKon = oKon.OsobaNazwisko.ToLower();
            var mailKon = dokument?["user"]?["u_Nazwisko"]?.InnerText.ToLower();
            if (nazwiskoKon != mailKon)
            {
                return ECDK.DKNieDopasowany;
            }

            var imieKon = oKon.OsobaImie.ToLower();
            var mailImie = dokument?["user"]?["u_Imie"]?.InnerText.ToLower();
            if (imieKon != mailImie)
            {
                return ECDK.DKNieDopasowany;
            }

            return ECDK.DKDopasowany;
        }

        public IPickupPoint GetPickupPoint()
        {
            // Reads the "wybranyPunkt" element of the active node.
            return PickupPoint.LoadFromXml(this.GetActiveNode(), "wybranyPunkt");
        }
    }
}
