/*
 * Fills Subiekt order documents from the XML node that the web service is currently pointing at.
 * InsertPozycjeToZamowienie turns each orderItems child into an order line, first creating any
 * product Subiekt does not know. InsertZamowienieDataWithSubiekt puts the original number and a
 * composed remarks text into a dictionary and passes it through the inherited adjust and set
 * steps. Both methods read ws.GetActiveNode(), so the service must already be positioned on the
 * order node.
 */
using DalbeBex.Diagnostic;
using DalbeBex.Language;
using DalbeBex.Logs;
using DalbeBex.Webservice;
using DalbeBex.Insert.GT.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace DalbeBex.Insert.GT.Data.Zamowienia

{
    /// <summary>
    /// Order filler for one web-service source; it keeps the service, log file and language
    /// dictionary it was constructed with.
    /// </summary>
    public class DitZamowieniaDataFiller : ZamowienieDataFiller ,IZamowienieDataFiller
    {

        /// <summary>
        /// Gives the current XML node and the original number; both insert methods read it on every
        /// call.
        /// </summary>
        IXmlWebService ws;
        readonly ILogFile logFile;
        readonly ILanguageDict languageDict;

        /// <summary>
        /// Stays null until SetTextDecoder is called.
        /// </summary>
        protected IImportedTextDecoder importedTextDecoder = null;

        public DitZamowieniaDataFiller(IXmlWebService ws,ILogFile logFile, ILanguageDict languageDict)
        {
            this.ws = ws;
            this.logFile = logFile;
            this.languageDict = languageDict;
        }

        /// <summary>
        /// Stores the decoder in the protected field and returns this, so the call can be chained
        /// after construction.
        /// </summary>
        public IZamowienieDataFiller SetTextDecoder(IImportedTextDecoder decoder)
        {
            importedTextDecoder = decoder;
            return this;
        }


        /// <summary>
        /// Walks every orderItems sibling starting at the first orderItems node, adding one line per item with
        /// quantity 1 and the item's gross price. The first failing item stops the loop and
        /// rethrows; lines added before it stay.
        /// </summary>
        public void InsertPozycjeToZamowienie(ISfera sfera, dynamic pozycjeZamowienia, DalbeBex.Logs.Log log)
        {
            dynamic towarSubiektObj;
            dynamic pozycjaZamObj;
            string symbolSubiekta;
            string cena;
            int zlote;
            int grosze;

            // Starts at the first orderItems child of the active node; the loop expects at least
            // one to exist.
            System.Xml.XmlNode activeNode = ws.GetActiveNode()?["orderItems"];

            do
            {
                try
                {
                    symbolSubiekta = activeNode["subiektProductSymbol"].InnerXml;
                    // The price is an integer count of grosze: 12345 gives zlote 123 and grosze
                    // 45, formatted as "123,45", and 5 gives "0,05" because of the D2 padding.
                    int czena = int.Parse(activeNode["price"].InnerXml);
                    zlote = czena / 100;
                    grosze = czena % 100;
                    cena = zlote.ToString() + "," + grosze.ToString("D2");
                    towarSubiektObj = sfera.GetTowary();

                    // For an unknown symbol, a message is shown and a new product is created with
                    // the item's name, that symbol and the order price as the gross price of price
                    // element 1. A known symbol is loaded instead.
                    if (!(bool)towarSubiektObj.Istnieje(symbolSubiekta))
                    {
                        string nazwaTowaru = activeNode["displayName"].InnerXml;
                        nazwaTowaru = Common.UniversalFunctions.SubstringWE(nazwaTowaru, 0, 49);
                        Log.Instance.ShowMessage(languageDict.GetText("txtImportProcessDitWebserviceNoProduct", nazwaTowaru, symbolSubiekta), false, true);

                        towarSubiektObj = towarSubiektObj.Dodaj(ETowarRodzaj.ETowarRodzaj_Towar);
                        towarSubiektObj.Symbol = symbolSubiekta;
                        towarSubiektObj.Nazwa = nazwaTowaru;
                        towarSubiektObj.SprzedazVatId = "23";
                        dynamic cenaObj = towarSubiektObj.Ceny.Element(1);
                        cenaObj.Brutto = cena;
                        towarSubiektObj.Zapisz();
                    }
                    else
                    {
                        towarSubiektObj = towarSubiektObj.Wczytaj(symbolSubiekta);
                    }

                    // The line is added by product identifier, so a new product has to be saved
                    // first; the quantity is always 1.
                    pozycjaZamObj = pozycjeZamowienia.Dodaj(towarSubiektObj.Identyfikator);
                    pozycjaZamObj.CenaBruttoPrzedRabatem = cena;
                    pozycjaZamObj.IloscJm = 1;




                }
                catch (Exception ex)
                {
                    // Logs the error, then rethrows with the item's name and symbol so the failing
                    // item can be identified; the original exception becomes the inner exception.
                    logFile?.Report(TraceEventType.Error, ex);
                    string nazwaTowaru = activeNode["displayName"].InnerXml;
                    symbolSubiekta = activeNode["subiektProductSymbol"].InnerXml;
                    throw new Exception(" - nazwa: " + nazwaTowaru + " symbol: " + symbolSubiekta, ex);
                }
                activeNode = activeNode.NextSibling;
                // Skips siblings with other names, so only orderItems elements are processed; the
                // do loop ends when none remain.
                while (activeNode != null && activeNode.Name != "orderItems")
                    activeNode = activeNode.NextSibling;

            } while (activeNode != null);
        }



        public void InsertZamowienieDataWithSubiekt(ISfera sfera, dynamic suDok)
        {

            Dictionary<string, string> someDict = new Dictionary<string, string>();
            System.Xml.XmlNode InterestingNode = ws.GetActiveNode();

            // Only two keys are filled: NumerOryginalny from the service and Uwagi from the text
            // built below.
            someDict["NumerOryginalny"] = ws.NumerOryginalny();

            ParseFillBoolean(InterestingNode, "receipt", out bool receipt);

            ParseFillBoolean(InterestingNode, "institutionSameAsInvoice", out bool insatitutionSameAsInvoice);
            StringBuilder stringBuilder = new StringBuilder();

            // Adds one line of the form "name - invoice number" for each item with a non-blank
            // invoiceNumber; other items add nothing.
            foreach (System.Xml.XmlNode node in InterestingNode.SelectNodes("orderItems"))
            {
                if (!string.IsNullOrWhiteSpace(node["invoiceNumber"]?.InnerText))
                {
                    stringBuilder.Append(node["displayName"]?.InnerText).Append(" - ").AppendLine(node["invoiceNumber"]?.InnerText);
                }
            }
            // When receipt parses as false, a fixed notice is added, followed by the institution's
            // name, address, postal code, city, email and telephone.
            if (!receipt)
            {
                stringBuilder.AppendLine("UWAGA ! Fakturę za BridaZa wysyłać na adres płatnika.");
                stringBuilder.AppendLine("Odbiorca: ").Append(InterestingNode["institutionName"]?.InnerText)
                    .Append(" ").Append(InterestingNode["institutionAddress"]?.InnerText)
                    .Append(" ").Append(InterestingNode["institutionPostalCode"]?.InnerText)
                    .Append(" ").Append(InterestingNode["institutionCity"]?.InnerText)
                    .AppendLine("").AppendLine( InterestingNode["institutionEmail"]?.InnerText)
                    .AppendLine(InterestingNode["institutionTelephone"]?.InnerText);
            }

            // The contact block and comments are always appended; a missing element adds no text,
            // which leaves only its label and line breaks.
            stringBuilder.AppendLine("Osoba kontaktowa: ").Append(InterestingNode["contactFirstName"]?.InnerText)
                    .Append(" ").Append(InterestingNode["contactSurname"]?.InnerText)
                    .Append(" ").Append(InterestingNode["contactPosition"]?.InnerText)
                    .AppendLine()
                    .Append(InterestingNode["contactEmail"]?.InnerText)
                    .AppendLine().AppendLine(InterestingNode["contactTelephone"]?.InnerText)
                    .Append("Uwagi: ").AppendLine(InterestingNode["comments"]?.InnerText);


            someDict["Uwagi"] = stringBuilder.ToString();

            // The inherited adjust step runs on the dictionary before its values are written to
            // suDok.
            AdjastDataToZamowienie(someDict);
            SetDataToSubiektObject(suDok,someDict);
        }
    }
}
