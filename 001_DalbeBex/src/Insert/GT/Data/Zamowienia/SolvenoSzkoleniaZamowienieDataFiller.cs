/*
 * Turns the webservice's active Attendee node into a Subiekt order through two separate calls.
 * InsertPozycjeToZamowienie adds one service line. InsertZamowienieDataWithSubiekt builds the
 * remarks and payment fields and writes them onto the document. Both calls read the same
 * ws.GetActiveNode(). SetTextDecoder must run before InsertZamowienieDataWithSubiekt, because the
 * decoder is used without a check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalbeBex.Common;
using DalbeBex.Logs;
using DalbeBex.Webservice;
using DalbeBex.Webservice.Json;
using DalbeBex.Webservice.Json.Szkolenia;

namespace DalbeBex.Insert.GT.Data.Zamowienia
{
    public class SolvenoSzkoleniaZamowienieDataFiller : ZamowienieDataFiller, IZamowienieDataFiller
    {

        private IJsonWebService<Attendee> ws;

        protected Helpers.IImportedTextDecoder? importedTextDecoder;
        public SolvenoSzkoleniaZamowienieDataFiller(IJsonWebService<Attendee> ws)
        {
            this.ws = ws;
        }

        /// <summary>
        /// Returns this, so it can be chained straight after the constructor.
        /// </summary>
        public IZamowienieDataFiller SetTextDecoder(Helpers.IImportedTextDecoder? decoder)
        {
            importedTextDecoder = decoder;
            return this;
        }

        public void InsertPozycjeToZamowienie(ISfera sfera, dynamic pozycjeZamowienia, Log log)
        {
            Attendee node = ws.GetActiveNode();
            try
            {
                string symbol = node.Params.SubiektSymbol;
                string cena = node.Params.Price.ToString();

                var towary = sfera.GetTowary();

                // Gives a missing service symbol its own message before Wczytaj is attempted.
                if (!towary.Istnieje(symbol))
                    throw new Exception("Brak usługi o ID" + node.Params.SubiektSymbol);

                var towar = towary.Wczytaj(symbol);

                var towarZamowienia = pozycjeZamowienia.Dodaj(towar.Identyfikator);
                
                // Each attendee becomes exactly one unit, priced at the node's price as the gross
                // price before discount.
                towarZamowienia.CenaBruttoPrzedRabatem = cena;
                towarZamowienia.IloscJm = 1;
            }
            catch (Exception e)
            {
                // Any failure, including the missing-symbol exception above, is rethrown with the
                // attendee's name and symbol, and the original is kept as the inner exception.
                string nazwa = ws.KontrahentNazwisko()+" "+ws.KontrahentImie();
                string symbol = node.Params.SubiektSymbol;
                throw new Exception(" - nazwa: "+nazwa+" symbol: "+symbol, e);
            }  
        }

        
        
        public void InsertZamowienieDataWithSubiekt(ISfera sfera, dynamic suDok)
        {
            // doZamS holds only string values, which later get the comma and empty-value pass.
            // dostawaS holds typed values, which skip that pass and are written afterwards.
            Dictionary<string, string> doZamS = new Dictionary<string, string>();
            Dictionary<string, dynamic> dostawaS = new Dictionary<string, dynamic>();
            Attendee node = ws.GetActiveNode();
            // KLIENT
            doZamS["NumerOryginalny"] = ws.NumerOryginalny();


            string kontrahent = ws.KontrahentImie() + " " + ws.KontrahentNazwisko() + " " + ws.KontrahentEmail();
            StringBuilder sb = new StringBuilder();
            // The remarks are built line by line in this order: participant, optional recipient
            // company block, the ordering person for firms, the start date, then the client's
            // comment.
            sb.Append("Dane uczestnika:").AppendLine(kontrahent);

            if (node.Params.InvoiceCompanyRequired)
            {
                sb.Append("Odbiorca: ")
                    .Append(node.Params.RecipientCompanyName).Append(' ')
                    .Append(node.Params.RecipientAddress).Append(' ')
                    .Append(node.Params.RecipientPostalCode).Append(' ')
                    .AppendLine(node.Params.RecipientCity)
                    .Append("Telefon Zamawiającego:").Append(' ')
                    .AppendLine(node.Params.Phone);
            }
            if (ws.IsFirma())
            {
                string im = ws.KontrahentImie();
                string nz = ws.KontrahentNazwisko();
                // The ordering person's name is added only if at least one of its two parts is not
                // blank.
                if (!string.IsNullOrWhiteSpace(im) || !string.IsNullOrWhiteSpace(nz))
                    sb.Append("Zamawiający: ").Append(im)
                        .Append(' ')
                        .AppendLine(nz);
                
            }

            sb.Append("Data:").AppendLine(node.TuitionStartDate);

            if (!string.IsNullOrWhiteSpace(node.Params.Comment))
                sb.AppendLine("Klient pisze:")
                    .AppendLine(node.Params.Comment);

            // The whole assembled text passes through the decoder once, just before it is stored.
            doZamS["Uwagi"] = importedTextDecoder.Decode(sb.ToString());
            doZamS["PlatnoscKredytKwota"] = node.Params.Price.ToString();

            // A cash amount of zero and the credit payment form together put the whole price on
            // credit.
            dostawaS["PlatnoscGotowkaKwota"] = 0;

            dostawaS["PlatnoscKredytId"] = SL_FORMAPLATNOSCI.sl_FormaPlatnosciKredyt;

            #region Jakościowe szlifowanie danych
            // Normalization has to come before SetDataToSubiektObject, so that the written values
            // already use commas.
            AdjastDataToZamowienie(doZamS);
            #endregion

            SetDataToSubiektObject(suDok, doZamS);

            SetDataToSubiektObject(suDok, dostawaS);
        }
    }
}
