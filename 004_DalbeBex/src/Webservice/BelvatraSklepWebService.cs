/*
 * Fetches orders as XML from a configured HTTP endpoint and exposes the fields of one order at a
 * time to the import code. SetOrderWebServiceUri must be called first, because every request is
 * built from the stored URI. GetNodes posts the GET action, fails if the reply carries an error
 * flag, and caches the "zamowienie" elements. The caller then picks an order with SetActiveNode,
 * and the accessors and the Insert methods read that element's attributes. ConfirmImportOrder then
 * reports the import back with the CONFIRM action, so one instance holds one fetched batch and one
 * cursor at a time.
 */
using DalbeBex.Common;
using DalbeBex.Diagnostic;
using DalbeBex.Insert.GT;
using DalbeBex.Logs;
using DalbeBex.Webservice.Model;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace DalbeBex.Webservice
{
    public class BelvatraSklepWebService : WebService, IOrdersWebService, IWebService
    {
        /// <summary>
        /// Replaced with a new document at the start of every GetNodes or GetNode call.
        /// </summary>
        private XmlDocument xmlDocument;
        /// <summary>
        /// Order elements from the last successful fetch; every per-order accessor indexes into
        /// this list.
        /// </summary>
        private XmlNodeList xmlNodes;
        /// <summary>
        /// Base endpoint; it is null until SetOrderWebServiceUri runs, and the request methods then
        /// throw a NullReferenceException when they read it.
        /// </summary>
        private Uri uri;

        /// <summary>
        /// Appended to the stored URI text as is, with "&amp;" as the separator and no "?" added.
        /// </summary>
        private const string actionGet = "&action=GET";

        public BelvatraSklepWebService() { }

        /// <summary>
        /// Throws only when there is exactly one "error" element and its text is "1"; the exception
        /// message is the text of the first "msg" element.
        /// </summary>
        private void checkErrorExistance(XmlDocument xmlDocument)
        {
            XmlNodeList error = xmlDocument.GetElementsByTagName("error");
            if (error != null && error.Count == 1 && error[0].InnerText == "1")
            {
                throw new Exception(xmlDocument.GetElementsByTagName("msg")[0].InnerText);
            }
        }

        /// <summary>
        /// The body is read in full and parsed with LoadXml, so malformed XML throws an
        /// XmlException, which is rethrown unchanged along with any request failure.
        /// </summary>
        public XmlDocument GetNodes(bool onlySecure)
        {
            xmlDocument = new XmlDocument();
            try
            {
                using (StreamReader readStream = new StreamReader(WebResponseSend(new Uri(uri.OriginalString + actionGet), "POST", "application / x - www - form - urlencoded", null, onlySecure).GetResponseStream()))
                {
                    string xml = readStream.ReadToEnd();
                    this.xmlDocument.LoadXml(xml);
                }
                if (xmlDocument != null)
                {
                    checkErrorExistance(xmlDocument);
                    xmlNodes = xmlDocument.GetElementsByTagName("zamowienie");
                }

            }
            catch (Exception) { throw; }

            return xmlDocument;
        }
        /// <summary>
        /// Sends the same GET request and caches the same order list as GetNodes.
        /// </summary>
        public XmlDocument GetNode(string orderNumber, bool onlySecure)
        {
            xmlDocument = new XmlDocument();
            try
            {
                using (StreamReader readStream = new StreamReader(WebResponseSend(new Uri(uri.OriginalString + actionGet), "POST", "application / x - www - form - urlencoded", null, onlySecure).GetResponseStream()))
                {
                    string xml = readStream.ReadToEnd();
                    this.xmlDocument.LoadXml(xml);
                }
                if (xmlDocument != null)
                {
                    checkErrorExistance(xmlDocument);
                    xmlNodes = xmlDocument.GetElementsByTagName("zamowienie");
                }
            }
            catch (Exception)
            {
                throw;
            }

            return xmlDocument;
        }

        public NodeType GetNodeType()
        {
            return NodeType.non_imported_order;
        }

        /// <summary>
        /// Returns 0 until a fetch has stored the order list.
        /// </summary>
        public int NodesCount()
        {
            if (xmlDocument != null && xmlNodes != null)
            {
                return xmlNodes.Count;
            }
            return 0;
        }
        private int iActiveNode = 0;
        /// <summary>
        /// No range check is done here; an index outside the list makes GetActiveNode return null,
        /// because XmlNodeList's indexer returns null, and the accessors then return null. A new
        /// fetch does not reset the index.
        /// </summary>
        public void SetActiveNode(int i)
        {
            iActiveNode = i;
        }
        public XmlNode GetActiveNode()
        {
            return xmlNodes?[iActiveNode];
        }

        /// <summary>
        /// Uses AbsoluteUri rather than OriginalString, and puts import_id and kontrahent_symbol
        /// into the query unescaped. Request or read failures are logged and reported as false
        /// rather than thrown.
        /// </summary>
        public bool ConfirmImportOrder(string user_id, string import_id, string kontrahent_symbol, bool onlySecure)
        {
            string xml;
            try
            {
                Uri uri = new Uri(this.uri.AbsoluteUri + "&action=CONFIRM&import_id=" + import_id + "&kontrahent_symbol=" + kontrahent_symbol);

                using (StreamReader readStream = new StreamReader(WebResponseSend(uri, "POST", "application / x - www - form - urlencoded", null, onlySecure).GetResponseStream()))
                {
                    xml = readStream.ReadToEnd();
                }
            }
            catch (Exception error)
            {
                Log.Instance.Exception(error, true, true);
                return false;
            }
            // An exact "ANS_OK" body succeeds; otherwise the slice that SubstringWE(xml, 2, 7)
            // returns is compared, so the token may sit a little inside the body.
            if (xml == "ANS_OK")
            {
                return true;
            }
            else if (UniversalFunctions.SubstringWE(xml, 2, 7) == "ANS_OK")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reports success without sending any request.
        /// </summary>
        public bool PostConfirmImportOrder(string import_id, dynamic kontrahent, dynamic dokument, bool onlySecure)
        {
            return true;
        }

        /// <summary>
        /// True only when f_Nazwa is exactly "0"; a missing attribute or a missing order gives
        /// false.
        /// </summary>
        public bool IsFirma()
        {
            if (xmlNodes?[iActiveNode]?.Attributes["f_Nazwa"]?.InnerXml == "0")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Anonymous unless the attribute is present with a value other than "1"; for example, "0"
        /// gives false, while "" or a missing attribute gives true.
        /// </summary>
        public bool IsAnonimowy()
        {
            string s = xmlNodes?[iActiveNode]?.Attributes["kontrahent_anonimowy"]?.InnerXml;

            if (String.IsNullOrWhiteSpace(s) || s == "1")
            {
                return true;
            }
            return false;
        }

        public string ImportId()
        {
            return xmlNodes?[iActiveNode]?.Attributes["import_id"]?.InnerXml;
        }
        public string UserId()
        {
            // Reads from the order's first child element named "user"; if that element is missing,
            // the result is null.
            return xmlNodes?[iActiveNode]?["user"]?.Attributes["kontrahent_user"]?.InnerXml;
        }
        public string NumerOryginalny()
        {
            // Missing attributes become empty segments. For example, import_id 123 and session_id
            // ab9 give "123/ab9/BELVATRA", and a missing session gives "123//BELVATRA".
            return xmlNodes?[iActiveNode]?.Attributes["import_id"]?.InnerXml + "/" + xmlNodes?[iActiveNode]?.Attributes?["session_id"]?.InnerXml + "/BELVATRA";
        }
        public string KontrahentSymbol()
        {
            return xmlNodes?[iActiveNode]?.Attributes["kontrahent_symbol"]?.InnerXml;
        }
        public string KontrahentImie()
        {
            return xmlNodes?[iActiveNode]?.Attributes["kontrahent_imie"]?.InnerXml;
        }
        public string KontrahentNazwisko()
        {
            return xmlNodes?[iActiveNode]?.Attributes["kontrahent_nazwisko"]?.InnerXml;
        }
        public string KontrahentEmail()
        {
            // A missing kontrahent_email attribute returns null.
            return xmlNodes?[iActiveNode]?.Attributes["kontrahent_email"]?.InnerXml;
        }
        public string KontrahentNip()
        {
            return xmlNodes?[iActiveNode]?.Attributes["kontrahent_nip"]?.InnerXml;
        }
        /// <summary>
        /// Adds one position per product to pozycjeZamowienia. Processing stops at the first
        /// product that fails, and positions already added stay in place.
        /// </summary>
        public void InsertPozycjeToZamowienie(Sfera sfera, dynamic pozycjeZamowienia, Log log)
        {
            var node = GetActiveNode();
            XmlNodeList products = node?.SelectNodes("produkt");
            var xmlNodeCount = products?.Count ?? 0;
            dynamic towar = null;
            dynamic x;

            XmlNode product = null;
            string symbol = null, cenaBruttoPrzedRabatem = null;

            // Runs once per "produkt" element of the active order.
            for (int i = 0; i < xmlNodeCount; i++)
            {
                try
                {
                    product = products[i];
                    symbol = product?.Attributes["produkt_symbol"]?.InnerXml;
                    // The price is kept as a string with "." turned into ",", for example "12.50"
                    // becomes "12,50". There is no null check before InnerXml, so a missing price
                    // attribute throws and is wrapped by the catch below.
                    cenaBruttoPrzedRabatem = product?.Attributes["produkt_cenabruttoprzedrabatem"].InnerXml.Replace(".", ",");

                    towar = sfera.GetTowary();
                    // The symbol is checked against the goods collection before loading, so an
                    // unknown symbol fails with a clear message instead of failing inside Wczytaj.
                    if (!towar.Istnieje(symbol))
                    {
                        throw new Exception("Produkt nie istnieje w subiekcie");
                    }

                    // towar changes from the collection to the loaded item, whose Identyfikator
                    // keys the new position.
                    towar = towar.Wczytaj(symbol);
                    x = pozycjeZamowienia.Dodaj(towar.Identyfikator);
                    x.CenaBruttoPrzedRabatem = cenaBruttoPrzedRabatem;
                    // int.Parse accepts whole numbers only, so a quantity such as "2.5" throws a
                    // FormatException and goes through the catch below.
                    x.IloscJm = int.Parse(product?.Attributes["produkt_ilosc"].InnerText);
                }
                catch (Exception e)
                {
                    LogFile.Report(TraceEventType.Error, e);
                    string nazwa = product?.Attributes["produkt_symbol"]?.InnerXml;
                    symbol = product?.Attributes["produkt_symbol"].InnerXml;
                    // The original exception is kept as the inner exception, and the new message
                    // adds the product symbol.
                    throw new Exception(" - nazwa: " + nazwa + " symbol: " + symbol, e);
                }
            }
        }
        /// <summary>
        /// Only the original number is copied onto the document; for the format, see
        /// NumerOryginalny.
        /// </summary>
        public void InsertZamowienieDataWithSubiekt(Sfera sfera, dynamic suDok)
        {
            XmlNode node = GetActiveNode();

            suDok.NumerOryginalny = NumerOryginalny();
        }

        public string GetName()
        {
            return "Belvatra";
        }
        /// <summary>
        /// Maps 8 to "0", 7 to "5", 6 to "8", and 5 or any other value to "23".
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
        /// The Uri constructor throws a UriFormatException for text that is not a valid absolute
        /// URI.
        /// </summary>
        public void SetOrderWebServiceUri(string uri)
        {
            SetOrderWebServiceUri(new Uri(uri));
        }

        public void SetOrderWebServiceUri(Uri uri)
        {
            this.uri = uri;
        }

        public Insert.GT.Data.Kontrahent.IKontrahentDataFiller GetKontrahentDataFiller()
        {
            throw new NotImplementedException("Belvatra nie potrzebują wypełniania kontrahenta.");
        }

        public bool SetLicenseState(string importId, string state, bool onlySecure)
        {
            throw new NotImplementedException();
        }
    }
}
