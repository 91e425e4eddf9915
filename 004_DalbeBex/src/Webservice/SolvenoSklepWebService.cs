/*
 * Fetches shop orders as XML from an HTTP endpoint, lets a caller step through them, and writes
 * the chosen order into document objects reached through Sfera. SetOrderWebServiceUri must run
 * first, because every request adds its parameters to the stored base address. A fetch fills the
 * shared xmlDocument and xmlNodes fields. SetActiveNode then selects one "dokument" element, and
 * the accessors and Insert methods read only that element. Status and confirmation calls send
 * their action as query parameters and turn the reply into a true or false result through
 * CheckIfAnsOK.
 */
using DalbeBex.Insert.GT;
using DalbeBex.Insert.GT.Data.Kontrahent;
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Logs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace DalbeBex.Webservice
{
    /// <summary>
    /// State held in xmlDocument, xmlNodes and iActiveNode is shared by all calls, so each new
    /// fetch changes what every accessor reads.
    /// </summary>
    public class SolvenoSklepWebService : WebService, IOrdersWebService, IWebService, IStatusSynchronizeWebService
    {
        /// <summary>
        /// The document returned by the most recent public fetch. NodesCount treats a null value as
        /// "nothing fetched yet".
        /// </summary>
        private XmlDocument xmlDocument;

        /// <summary>
        /// Set inside the private GetNodes. If the reply contains an error element, the exception
        /// is thrown before this is replaced, so the previous list stays in place.
        /// </summary>
        private XmlNodeList xmlNodes;

        /// <summary>
        /// Every request appends parameters that begin with '&amp;', so this address is expected to
        /// carry a query string already. Until it is set, building a request throws
        /// NullReferenceException.
        /// </summary>
        private Uri uri;

        private const string actionGet = "&action=GET";

        /// <summary>
        /// Appended to dok_Numer by NumerOryginalny.
        /// </summary>
        private static readonly string NR_ORG_SUFFIX = "/KL";

        /// <summary>
        /// Index into xmlNodes. It starts at 0 and is not reset when a new fetch replaces the list.
        /// </summary>
        private int iActiveNode;

        /// <summary>
        /// Compared against the f_TypDokumentu element of the active order.
        /// </summary>
        public static string TYP_DOKUMENTU_FAKTURA = "faktura";

        public static string TYP_DOKUMENTU_PARAGON = "paragon";

        /// <summary>
        /// Decodes the customer's note and the assembled remarks, and is handed to each new
        /// contractor data filler.
        /// </summary>
        private IImportedTextDecoder importedTextDecoder;

        public SolvenoSklepWebService(IImportedTextDecoder importedTextDecoder)
        {
            this.importedTextDecoder = importedTextDecoder;
        }

        private XmlDocument GetNodes(Uri _uri, bool onlySecure)
        {
            return this.GetNodes(_uri, null, onlySecure);
        }

        /// <summary>
        /// Builds the POST body by joining key=value pairs with '&amp;' without escaping them, so
        /// callers must escape values first. Without post data it still sends a POST with no body.
        /// The reply text is parsed as XML. An "error" element turns into an exception, for example
        /// &lt;error&gt;5&lt;/error&gt;&lt;msg&gt;x&lt;/msg&gt; gives "Error code: 5 Error msg: x".
        /// </summary>
        private XmlDocument GetNodes(Uri _uri, Dictionary<string, string> postData, bool onlySecure)
        {
            WebResponse response = null;
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                string content = "";

                if (postData != null)
                {
                    List<string> elements = new List<string>(postData.Count);

                    foreach (KeyValuePair<string, string> pair in postData)
                    {
                        elements.Add(pair.Key + "=" + pair.Value);
                    }

                    content = string.Join("&", elements);

                    // ASCII encoding cannot carry non-ASCII characters, which is another reason
                    // values arrive here already percent-escaped.
                    byte[] postDataBytes = ASCIIEncoding.ASCII.GetBytes(content);
                    response = WebResponseSend(_uri, "POST", "application/x-www-form-urlencoded", postDataBytes, onlySecure);
                }
                else
                {
                    response = WebResponseSend(_uri, "POST", "application/x-www-form-urlencoded", null, onlySecure);
                }

                // LoadXml throws XmlException when the reply is not XML, and that exception
                // reaches the caller unchanged.
                using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    var data = reader.ReadToEnd();
                    xmlDocument.LoadXml(data);
                }

                if (xmlDocument != null)
                {
                    XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("error");
                    XmlNodeList elementsByTagName2 = xmlDocument.GetElementsByTagName("msg");
                    if (elementsByTagName.Count > 0)
                    {
                        StringBuilder stringBuilder = new StringBuilder();
                        stringBuilder.Append("Error code: ").Append(elementsByTagName.Item(0).InnerText);
                        if (elementsByTagName2.Count > 0)
                        {
                            stringBuilder.Append(" Error msg: ").Append(elementsByTagName2.Item(0).InnerText);
                        }
                        throw new Exception(stringBuilder.ToString());
                    }
                    // Collects every element named "dokument" at any depth, so these become the
                    // orders that SetActiveNode indexes.
                    xmlNodes = xmlDocument.GetElementsByTagName("dokument");
                }
            }
            catch (Exception)
            {
                throw;
            }
            return xmlDocument;
        }

        /// <summary>
        /// The list is serialized to JSON, encoded as UTF-8, then Base64, then escaped for the form
        /// body. For example ["a"] becomes WyJhIl0= and is sent as WyJhIl0%3D. A null list
        /// serializes as "null". The days value goes into the query string next to
        /// action=changedstatus.
        /// </summary>
        XmlDocument IStatusSynchronizeWebService.GetNodes(int days, List<string> additionalObjectToGet, bool onlySecure)
        {
            try
            {
                string additionalObjectToGetParam = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(additionalObjectToGet)));
                Uri _uri = new Uri(uri.AbsoluteUri.ToString() + "&action=changedstatus&days=" + days.ToString());
                xmlDocument = this.GetNodes(_uri, new Dictionary<string, string>() { { "additionalObjectToGetParam", Uri.EscapeDataString(additionalObjectToGetParam) } }, onlySecure);
            }
            catch (Exception)
            {
                throw;
            }
            return xmlDocument;
        }

        /// <summary>
        /// Only the overload with days and extra objects is supported here.
        /// </summary>
        XmlDocument IStatusSynchronizeWebService.GetNodes()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fetches the base address unchanged, so the list of orders it returns is whatever the
        /// endpoint serves without an action parameter.
        /// </summary>
        XmlDocument IOrdersWebService.GetNodes(bool onlySecure)
        {
            try
            {
                xmlDocument = GetNodes(uri, onlySecure);
            }
            catch (Exception)
            {
                throw;
            }
            return xmlDocument;
        }

        /// <summary>
        /// The result replaces the stored document and node list, while the active index keeps its
        /// old value.
        /// </summary>
        public XmlDocument GetNode(string orderNumber, bool onlySecure)
        {
            try
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(orderNumber);
                // The order number goes into the query as UTF-8 bytes encoded in Base64. Base64
                // can contain '+', '/' and '=', so the value is escaped before it is appended.
                Uri _uri = new Uri(uri.AbsoluteUri.ToString() + "&orderNumber=" + Uri.EscapeDataString(System.Convert.ToBase64String(bytes)));
                xmlDocument = this.GetNodes(_uri, onlySecure);
            }
            catch (Exception)
            {
                throw;
            }
            return xmlDocument;
        }

        /// <summary>
        /// A missing node, missing node_type or non-numeric text gives FormatException. A number
        /// that NodeType does not define gives a plain Exception.
        /// </summary>
        public NodeType GetNodeType()
        {
            int val;

            if(!int.TryParse(xmlNodes?[iActiveNode]?["node_type"]?.InnerXml, out val))
            {
                throw new FormatException("node_type is not a number");
            }
            if(Enum.IsDefined(typeof(NodeType), val))
            {
                return (NodeType)val;
            }
            throw new Exception("Wrong node type value");
        }

        /// <summary>
        /// Parses dok_KluczObcy of the active order. A missing or non-numeric value throws instead
        /// of returning a default.
        /// </summary>
        public int InsertDokId()
        {
            int val;

            if (int.TryParse(xmlNodes?[iActiveNode]?["dok_KluczObcy"]?.InnerXml, out val))
            {
                return val;
            }
            throw new FormatException("dok_KluczObcy is not a number");
        }

        /// <summary>
        /// Returns 0 until a fetch has stored both the document and the node list.
        /// </summary>
        public int NodesCount()
        {
            if (xmlDocument != null && xmlNodes != null)
            {
                return xmlNodes.Count;
            }
            return 0;
        }

        /// <summary>
        /// Like the other null-conditional accessors, this returns null when there is no active
        /// node or the element is absent.
        /// </summary>
        public string StatusVM()
        {
            return xmlNodes?[iActiveNode]?["order_status"]?.InnerXml;
        }

        public string LastSynchronizedStatusVM()
        {
            return xmlNodes?[iActiveNode]?["last_synchronized_order_status"]?.InnerXml;
        }

        public string ModifiedOn()
        {
            return xmlNodes?[iActiveNode]?["modified_on"]?.InnerXml;
        }

        /// <summary>
        /// No range check is done. An index past the end makes the XmlNodeList indexer return null,
        /// so the null-conditional accessors then return null.
        /// </summary>
        public void SetActiveNode(int i)
        {
            this.iActiveNode = i;
        }

        public XmlNode GetActiveNode()
        {
            return xmlNodes?[iActiveNode];
        }

        /// <summary>
        /// Only this comparison or the SubstringWE comparison counts as success. Every other reply
        /// makes the calling method return false.
        /// </summary>
        private bool CheckIfAnsOK(string str)
        {
            if (str == "ANS_OK")
            {
                return true;
            }
            return (DalbeBex.Common.UniversalFunctions.SubstringWE(str, 2, 7) == "ANS_OK");
        }

        /// <summary>
        /// status and dok_id are appended to the query without escaping. A transport or parsing
        /// failure is logged and returns false, the same result as a reply other than ANS_OK.
        /// </summary>
        public bool SetStatus(string status, string dok_id, bool onlySecure)
        {
            string result;
            try
            {
                Uri requestUri = new Uri(uri.AbsoluteUri + "&action=status&dok_Status=" + status + "&dok_Id=" + dok_id);
                result = this.StringSend(requestUri, "POST", "application/x-www-form-urlencoded", null, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return false;
            }
            return this.CheckIfAnsOK(result);
        }

        /// <summary>
        /// Sends action=confirmchangedstate with the import id and status. Failures are logged and
        /// reported as false.
        /// </summary>
        public bool ConfirmStatusChanged(string import_id, string status, bool onlySecure)
        {
            string result;
            try
            {
                Uri requestUri = new Uri(uri.AbsoluteUri + "&action=confirmchangedstate&dok_Id=" + import_id + "&status=" + status);
                result = this.StringSend(requestUri, "POST", "application/x-www-form-urlencoded", null, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return false;
            }
            return this.CheckIfAnsOK(result);
        }

        /// <summary>
        /// Sends a fixed dok_KluczObcy=0 and an empty komunikat together with the user id and
        /// contractor symbol.
        /// </summary>
        public bool ConfirmImportOrder(string user_id, string import_id, string kontrahent_symbol, bool onlySecure)
        {
            string result;
            try
            {
                Uri requestUri = new Uri(this.uri.AbsoluteUri + "&action=set_subiekt_data&dok_KluczObcy=0&dok_Id=" + import_id + "&user_id=" + user_id + "&komunikat=&kontrahent_symbol=" + kontrahent_symbol);
                result = this.StringSend(requestUri, "POST", "application/x-www-form-urlencoded", null, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return false;
            }
            return this.CheckIfAnsOK(result);
        }

        /// <summary>
        /// dokument.Identyfikator is bound at run time. If the member is missing, the binder
        /// exception is raised inside the try, so it is logged and the method returns false.
        /// </summary>
        public bool PostConfirmImportOrder(string import_id, dynamic kontrahent, dynamic dokument, bool onlySecure)
        {
            string result;
            try
            {
                Uri requestUri = new Uri(uri.AbsoluteUri + "&action=change_kluczobcy&dok_KluczObcy=" + dokument.Identyfikator + "&dok_Id=" + import_id);
                result = this.StringSend(requestUri, "POST", "application/x-www-form-urlencoded", null, onlySecure);
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex, true, true);
                return false;
            }
            return this.CheckIfAnsOK(result);
        }

        /// <summary>
        /// Only the value "paragon" gives false. A missing f_TypDokumentu yields null, which does
        /// not equal it, so the order counts as a company one.
        /// </summary>
        public bool IsFirma()
        {
            if (xmlNodes?[iActiveNode]?["f_TypDokumentu"]?.InnerXml == TYP_DOKUMENTU_PARAGON)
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
            return xmlNodes?[iActiveNode]?["dok_Id"]?.InnerXml;
        }

        public string UserId()
        {
            return xmlNodes?[iActiveNode]?["user"]?["u_Id"]?.InnerXml;
        }

        /// <summary>
        /// For dok_Numer 123 the result is "123/KL". If the element is absent, null concatenates as
        /// empty and the result is just "/KL".
        /// </summary>
        public string NumerOryginalny()
        {
            return xmlNodes?[iActiveNode]?["dok_Numer"]?.InnerXml + NR_ORG_SUFFIX;
        }

        public string KontrahentSymbol()
        {
            // The contractor symbol comes directly from the vm_insgetsymbol element of the order.
            return xmlNodes?[iActiveNode]?["vm_insgetsymbol"]?.InnerXml;
        }

        public string KontrahentImie()
        {
            return xmlNodes?[iActiveNode]?["user"]?["u_Imie"]?.InnerXml;
        }

        public string KontrahentNazwisko()
        {
            return xmlNodes?[iActiveNode]?["user"]?["u_Nazwisko"]?.InnerXml;
        }

        public string KontrahentEmail()
        {
            return xmlNodes?[iActiveNode]?["user"]?["u_User"].InnerXml;
        }

        public string KontrahentNip()
        {
            return xmlNodes?[iActiveNode]?["f_NIP"]?.InnerXml;
        }

        /// <summary>
        /// Each child of the active order's "linie" element becomes one order line. A product whose
        /// symbol is unknown is created with name, VAT rate and first price, and a known one is
        /// loaded. Processing stops at the first failing line, and lines added before it stay
        /// added.
        /// </summary>
        public void InsertPozycjeToZamowienie(Sfera sfera, dynamic pozycjeZamowienia, Log log)
        {
            string symbol;
            string cenaBrutto;
            dynamic towar;

            foreach (XmlNode node in GetActiveNode()["linie"])
            {
                try
                {
                    symbol = node["dl_Symbol"].InnerXml;
                    // Decimal points become commas, so "12.50" is passed on as "12,50".
                    cenaBrutto = node["dl_CenaBrutto"].InnerXml.Replace(".", ",");
                    towar = sfera.GetTowary();

                    if (!towar.Istnieje(symbol))
                    {
                        // The name is shortened with SubstringWE before it is logged and stored as
                        // the new product's name.
                        string nazwa = DalbeBex.Common.UniversalFunctions.SubstringWE(node["dl_Nazwa"].InnerXml, 0, 49);
                        DalbeBex.Logs.Log.Instance.ShowMessage(Resources.Lang.TextDict.Get_DONT_USE_THIS_FUNCTION2("txtImportProcessSolvenoWebserviceNoProduct", new string[] { nazwa }, false), true, true);

                        string cenaNetto = node["dl_CenaNetto"].InnerXml.Replace(".", ",");

                        // bardzo ważna jest kolejność, najpierw powinniśmy ustawić typ towaru a dopiero potem Symbol !

                        towar = towar.Dodaj(DalbeBex.Insert.GT.ETowarRodzaj.gtaTowarRodzajTowar);
                        towar.Symbol(symbol);
                        towar.Nazwa = nazwa;

                        int product_tax_id;
                        // The parse result is ignored. Text that is not a number leaves 0, which
                        // the tax mapping turns into rate "23".
                        int.TryParse(node["zp_product_tax_id"].InnerXml, out product_tax_id);
                        towar.SprzedazVatId = ConvertProductTaxId_To_SprzedazVatId(product_tax_id);

                        dynamic ceny = towar.Ceny;
                        // Element(1) is the first price level, and both its net and gross values
                        // come from the line.
                        dynamic cena = ceny.Element(1);
                        cena.Netto = cenaNetto;
                        cena.Brutto = cenaBrutto;

                        towar.Zapisz();
                    } else
                    {
                        towar = towar.Wczytaj(symbol);
                    }

                    // Identyfikator belongs either to the product just saved or to the one loaded
                    // by symbol.
                    dynamic zamowienieTow = pozycjeZamowienia.Dodaj(towar.Identyfikator);

                    zamowienieTow.CenaBruttoPrzedRabatem = cenaBrutto;
                    // int.Parse rejects a fractional quantity such as "1.5". The catch below then
                    // reports that line.
                    zamowienieTow.IloscJm = int.Parse(node["dl_Ilosc"].InnerText);
                }
                catch (Exception e)
                {
                    string nazwa = node["dl_Nazwa"].InnerXml;
                    symbol = node["dl_Symbol"].InnerXml;
                    // The new message names the failing line, and the original exception is kept
                    // as its inner exception.
                    throw new Exception(" - nazwa: " + nazwa + " symbol: " + symbol, e);
                }
            }
        }

        /// <summary>
        /// Copies header data of the active order into suDok: the original number, the status
        /// custom fields, the remarks text, the payment amount and the payment form.
        /// </summary>
        public void InsertZamowienieDataWithSubiekt(Sfera sfera, dynamic suDok)
        {
            XmlNode activeNode = GetActiveNode();

            suDok.NumerOryginalny = NumerOryginalny();

            int? vmStatus = sfera.ConvertSolvenoStatusStringToInt(activeNode["dok_Status"]?.InnerText);
            // Both custom fields receive the same converted value, so right after import the
            // current and last synchronized statuses are equal.
            suDok.PoleWlasne[SferaObiektyPrzetwarzane.PW_STATUS_VM] = vmStatus;
            suDok.PoleWlasne[SferaObiektyPrzetwarzane.PW_LAST_SYNCHRO_STATUS_VM] = vmStatus;

            string typAdresu;
            string opisAdresuDostawy = "";
            string odbiorcaLikeNabywca = activeNode["f_odb_LikeNab"]?.InnerText;
            string typDokumentu = activeNode["f_TypDokumentu"]?.InnerText;
            // A separate shipping address (type 3) wins wherever it stands in the list. An address
            // of type 2 is ignored for an invoice whose recipient differs from the buyer.
            foreach (XmlNode adres in activeNode["adresy"])
            {
                typAdresu = adres.Attributes["typ"].Value;
                // When several type 3 addresses appear, each overwrites the previous text, so the
                // last one is kept.
                if (typAdresu == "3") // wpp jeżeli mamy podany adres dostawy
                {
                    opisAdresuDostawy = "UWAGA ! Adres dostawy: ";
                    opisAdresuDostawy = opisAdresuDostawy + adres["dka_Nazwa"].InnerXml + " ";
                    opisAdresuDostawy = opisAdresuDostawy + adres["dka_Ulica"].InnerXml + " ";
                    // The postal code is cut with SubstringWE before it is added to the text.
                    opisAdresuDostawy = opisAdresuDostawy + DalbeBex.Common.UniversalFunctions.SubstringWE(adres["dka_Kod"].InnerXml, 0, 8) + " ";
                    opisAdresuDostawy = opisAdresuDostawy + adres["dka_Miasto"].InnerXml + " ";
                }
                else if (typAdresu == "2") // jeżeli mamy podany jako adres dostawy adres do faktury
                {
                    // For an invoice whose f_odb_LikeNab is not "1", a type 2 address is skipped.
                    // For a receipt it is used, but only when no delivery text has been set yet.
                    if (!(typDokumentu == TYP_DOKUMENTU_FAKTURA && odbiorcaLikeNabywca != "1") && opisAdresuDostawy == "") // jeżeli odb_LikeNab == 1 to znaczy że odbiorca nie ma podanego innego adresu
                    {
                        opisAdresuDostawy = "UWAGA ! Adres dostawy jak do faktury: ";
                        opisAdresuDostawy = opisAdresuDostawy + adres["dka_Nazwa"].InnerXml + " ";
                        opisAdresuDostawy = opisAdresuDostawy + adres["dka_Ulica"].InnerXml + " ";
                        opisAdresuDostawy = opisAdresuDostawy + DalbeBex.Common.UniversalFunctions.SubstringWE(adres["dka_Kod"].InnerXml, 0, 8) + " ";
                        opisAdresuDostawy = opisAdresuDostawy + adres["dka_Miasto"].InnerXml + " ";
                    }
                }
            }

            // budujemy uwagi
            StringBuilder uwagasb = new StringBuilder();
            // Remarks are built in a fixed order: payment text, separate recipient, ordering
            // person, customer note, then the delivery address after a blank line.
            if (!string.IsNullOrWhiteSpace(activeNode["dok_PlatnoscTekst"].InnerXml))
                uwagasb.AppendLine(activeNode["dok_PlatnoscTekst"].InnerXml);

            // StringBuilder.Append with a null string adds nothing, so missing recipient fields
            // only leave their separating spaces.
            if (typDokumentu == TYP_DOKUMENTU_FAKTURA && odbiorcaLikeNabywca != "1") // jeżeli odb_LikeNab == 1 to znaczy że odbiorca nie ma podanego innego adresu
            {
                uwagasb.Append("Odbiorca: ").
                    Append(activeNode["f_odb_NazwaFirmy"]?.InnerText).Append(' ').
                    Append(activeNode["f_odb_Adres"]?.InnerText).Append(' ').
                    Append(activeNode["f_odb_Kod"]?.InnerText).Append(' ').
                    Append(activeNode["f_odb_Miasto"]?.InnerText).Append(' ').
                    AppendLine(activeNode["f_odb_Telefon"]?.InnerText);
            }
            // The ordering person is added only for non-receipt orders, and only when a first or
            // last name is present.
            if (IsFirma())
            {
                string imie = activeNode["user"]?["u_Imie"]?.InnerText;
                string nazwisko = activeNode["user"]?["u_Nazwisko"]?.InnerText;
                if (!string.IsNullOrWhiteSpace(imie) || !string.IsNullOrWhiteSpace(nazwisko))
                    uwagasb.Append("Zamawiający: ").Append(imie).Append(' ').AppendLine(nazwisko);
            }

            if (!string.IsNullOrWhiteSpace(activeNode["dok_Uwaga"].InnerXml))
                uwagasb.AppendLine("Klient pisze:")
                    .AppendLine(importedTextDecoder.Decode(activeNode["dok_Uwaga"].InnerXml));
            if (!string.IsNullOrEmpty(opisAdresuDostawy))
            {
                uwagasb.AppendLine();
                uwagasb.Append(opisAdresuDostawy);
            }

            suDok.Uwagi = importedTextDecoder.Decode(uwagasb.ToString());

            // The whole total, converted to a decimal comma, is booked as credit payment, and the
            // cash amount is zero.
            var podliczenieDokumentu = activeNode["dok_Suma"].InnerXml.Replace(".", ",");
            suDok.PlatnoscKredytKwota = podliczenieDokumentu;
            suDok.PlatnoscGotowkaKwota = 0;
            // int.Parse throws if dok_Platnosc is missing or not numeric. Value 1 selects
            // fpPrzelew14, 2 selects fpPobranie, and any other value leaves PlatnoscKredytId
            // untouched.
            int platnoscDok = int.Parse(activeNode["dok_Platnosc"].InnerXml);

            if (platnoscDok == 1)
            {
                suDok.PlatnoscKredytId = SL_FORMAPLATNOSCI.fpPrzelew14;
            }
            else if (platnoscDok == 2)
            {
                suDok.PlatnoscKredytId = SL_FORMAPLATNOSCI.fpPobranie;
            }
        }

        public string GetName()
        {
            return "Solveno";
        }

        /// <summary>
        /// Maps 8 to "0", 7 to "5", 6 to "8", and 5 or any other id to "23". For example, id 0 from
        /// a failed parse gives "23".
        /// </summary>
        private string ConvertProductTaxId_To_SprzedazVatId(int product_tax_id)
        {
            switch (product_tax_id)
            {
                case 8:
                    return "0";

                case 7:
                    return "5";

                case 6:
                    return "8";

                case 5:
                    return "23";

                default:
                    return "23";
            }
        }

        /// <summary>
        /// The Uri constructor throws UriFormatException for text that is not an absolute address.
        /// </summary>
        public void SetOrderWebServiceUri(string uri)
        {
            SetOrderWebServiceUri(new Uri(uri));
        }

        public void SetOrderWebServiceUri(Uri uri)
        {
            this.uri = uri;
        }

        /// <summary>
        /// Each call returns a new filler that shares this service's decoder.
        /// </summary>
        public IKontrahentDataFiller GetKontrahentDataFiller()
        {
            return new SolvenoKontrahentDataFiller().SetTextDecoder(importedTextDecoder);
        }

        public bool SetLicenseState(string importId, string state, bool onlySecure)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ranks a status code: null gives -1, listed codes get fixed weights, and an unlisted code
        /// throws ArgumentOutOfRangeException. The ranking does not follow the numeric order of the
        /// codes, for example 16 ranks 145, above 13 at 121.
        /// </summary>
        int StatusVmImportance(int? status)
        {
            if(!status.HasValue)
            {
                return -1;
            }

            switch(status ?? -1)
            {
                case 10: return 1; //wstępna prośba o zapłacenie 1
                case 11: return 10;//Potwierdzenie zapłaty
                case 12: return 120;//Wysłane
                case 13: return 121; //Zakończone (Ukryta dla klienta)
                case 9: return 20;//Potwierdzenie o wysłaniu 1
                case 14: return 14;//Zakończona (ukryta dla klienta)
                case 8: return 5;//Płatność przyjęta
                case 15: return 140;//Płatność z pobraniem

                case 16: return 145;//Zamówienie przyjęte

                case 17: return 17;//Zamówienie w realizacji
                case 18: return 15;//Przekazano do wysyłki
                case 7: return 16;
                default: throw new ArgumentOutOfRangeException("Nie rozpoznano statusu '" + status + "'");
            }
        }

        /// <summary>
        /// Returns -1 when the first status ranks higher, 0 when they are equal and 1 otherwise.
        /// For example, 12 (120) against 11 (10) gives -1, and null (-1) against 10 (1) gives 1.
        /// </summary>
        public int CheckStatusVMImportance(int? status1, int? status2)
        {
            var importance1 = StatusVmImportance(status1);
            var importance2 = StatusVmImportance(status2);

            if(importance1 > importance2)
            {
                return -1;
            }
            else if(importance1 == importance2)
            {
                return 0;
            }

            return 1;
        }
    }
}
