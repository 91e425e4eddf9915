/*
 * Drives the shop order client against a local HTTP server that replays canned XML replies. The
 * fetched order and its contractor are then exported into an in-process GT object model through
 * the Sfera wrapper, and the saved data is read back. Zamowienie is one complete order document,
 * and tests vary it by string replacement for a second number, a fax or a separate shipping
 * address. Shop builds a client whose dictionary returns keys unchanged. A client must fetch nodes
 * and have an active node selected before its readers or fillers are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalbeBex.Diagnostic;
using DalbeBex.Insert.GT;
using DalbeBex.Insert.GT.Data.COMWrappers;
using DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints;
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Language;
using DalbeBex.Webservice;
using Solveno.Webservice.Insert.GT;
using SolvenoSklepServer;
using Xunit;

namespace BridaZa.Tests.DalbeBex
{
    public class ShopExportTests
    {
        /// <summary>
        /// The company name is entity-escaped twice (&amp;amp;amp;), and the export test expects a
        /// single &amp; in the saved name, so one more level of decoding happens after the XML is
        /// parsed.
        /// </summary>
        private const string Zamowienie = @"<dokument><node_type>1</node_type><dok_Id>501</dok_Id><dok_Numer>123</dok_Numer>
<dok_Status>10</dok_Status><order_status>11</order_status><f_TypDokumentu>faktura</f_TypDokumentu><f_Nazwa>Logo &amp;amp; Spółka</f_Nazwa>
<f_NIP>123-456-78-90</f_NIP><f_REGON>1</f_REGON><f_Telefon>600100200</f_Telefon><f_Telefon2/><f_Faks/>
<f_Mail>biuro@logo.example</f_Mail><f_odb_LikeNab>1</f_odb_LikeNab><dok_Platnosc>1</dok_Platnosc>
<dok_PlatnoscTekst>Przelew</dok_PlatnoscTekst><dok_Suma>99.50</dok_Suma><dok_Uwaga/>
<user><u_Id>7</u_Id><u_Imie>Anna</u_Imie><u_Nazwisko>Nowak</u_Nazwisko><u_User>anna@logo.example</u_User></user>
<adresy><adres typ=""2""><dka_Nazwa>Logo</dka_Nazwa><dka_Ulica>Polna 1</dka_Ulica><dka_Kod>30-001</dka_Kod>
<dka_Miasto>Kraków</dka_Miasto><dka_State>MP</dka_State></adres></adresy>
<linie><linia><dl_Symbol>KSIAZKA</dl_Symbol><dl_Nazwa>Książka</dl_Nazwa><dl_CenaBrutto>49.75</dl_CenaBrutto>
<dl_CenaNetto>47.38</dl_CenaNetto><dl_Ilosc>2</dl_Ilosc><zp_product_tax_id>7</zp_product_tax_id></linia></linie>
<wybranyPunkt>{""name"":""KRA01M""}</wybranyPunkt></dokument>";

        private class Texts : ILanguageDict
        {
            /// <summary>
            /// Every lookup returns its key, so no language resources are needed.
            /// </summary>
            public string GetText(string key, params string[] replace) => key;
            public string GetTextPath(string path, string key, params string[] replace) => key;
        }

        private class NoChoice : IUserCommunicationFacade
        {
            /// <summary>
            /// Answers any list question with no selection.
            /// </summary>
            public IEnumerable<int> AskUserMultipleSubiektList(object zestawienie, bool multiSelect) => new int[0];
        }

        private static SolvenoSklepWebService Shop(SklepServerStandIn server)
        {
            var ws = new SolvenoSklepWebService(new SolvenoWebserviceTextDecoder(), new LogFileObject(), new Texts());
            ws.SetOrderWebServiceUri(server.Address);
            return ws;
        }

        [Fact]
        public void OrdersAreFetchedAndRead()
        {
            // The two documents differ only in their number.
            using var server = new SklepServerStandIn(Zamowienie, Zamowienie.Replace("<dok_Numer>123", "<dok_Numer>124"));
            var ws = Shop(server);

            ((IStatusSynchronizeWebService)ws).FetchNodes(7, new List<string> { "user" }, false);
            // Both documents are fetched, and the status read is order_status (11), not dok_Status
            // (10).
            Assert.Equal(2, ws.NodesCount());
            Assert.Equal("11", ws.StatusVM());

            // Fetching by number replaces the node list, so one node remains and index 0 is that
            // order.
            ws.FetchNode("124", false);
            ws.SetActiveNode(0);
            Assert.Equal(1, ws.NodesCount());
            // The shop number gets the /KL suffix, which the export also writes as the document's
            // original number.
            Assert.Equal("124/KL", ws.NumerOryginalny());
            Assert.Equal(NodeType.non_imported_order, ws.GetNodeType());
            Assert.True(ws.IsFirma());
            Assert.Equal("7", ws.UserId());
            Assert.Equal("KRA01M", ws.GetPickupPoint().PointId);
        }

        [Fact]
        public void ShopErrorReplyThrows()
        {
            using var server = new SklepServerStandIn("<error>17</error>", "<msg>Zły klucz</msg>");
            var e = Assert.Throws<Exception>(() => ((IOrdersWebService)Shop(server)).FetchNodes(false));
            Assert.Equal("Error code: 17 Error msg: Zły klucz", e.Message);
        }

        [Fact]
        public void StatusesRankByHowFinalTheyAre()
        {
            // Ranking statuses needs none of the constructor's services, so nulls are enough.
            var ws = new SolvenoSklepWebService(null, null, null);
            // Cancelled against new-accepted ranks -1, and a missing first status against
            // new-accepted ranks 1. A status number outside the enum throws instead of ranking.
            Assert.Equal(-1, ws.CheckStatusVMImportance((int)OrderStatus.Anulowane, (int)OrderStatus.NowyPrzyjete));
            Assert.Equal(1, ws.CheckStatusVMImportance(null, (int)OrderStatus.NowyPrzyjete));
            Assert.Throws<ArgumentOutOfRangeException>(() => ws.CheckStatusVMImportance(99, null));
        }

        [Fact]
        public void PickupPointKindFollowsItsKey()
        {
            // A name key selects one point type, checked here by its class name. A pni key takes
            // its value as the point id. Text that is not JSON yields null instead of throwing.
            Assert.Equal("Inpost", PickupPoint.LoadFromJson("{\"name\":\"KRA01M\"}").GetType().Name);
            Assert.Equal("PNI-1", PickupPoint.LoadFromJson("{\"pni\":\"PNI-1\"}").PointId);
            Assert.Null(PickupPoint.LoadFromJson("nie json"));
        }

        [Fact]
        public void OrderAndContractorAreExportedToSubiekt()
        {
            using var server = new SklepServerStandIn(Zamowienie);
            var ws = Shop(server);
            ((IOrdersWebService)ws).FetchNodes(false);
            ws.SetActiveNode(0);

            var gt = new InsERT.GT();
            var sfera = new Sfera(gt);
            // Connect must report success with these settings before any object is added.
            sfera.PrepareConnection(@"127.0.0.1\INSERTGT", "Firma", AutentykacjaEnum.gtaAutentykacjaMieszana, "sa", "", "Szef", "", 1);
            Assert.True(sfera.Connect());

            dynamic kontrahent = sfera.DodajKontrahent();
            // 42 is the contractor id: the saved symbol is 42 zero-padded after the INS prefix,
            // giving INS0000000000000042.
            ws.GetKontrahentDataFiller().Fill(kontrahent, 42);
            kontrahent.Zapisz();

            dynamic zk = sfera.DodajZK();
            var filler = ws.GetZamowienieDataFiller();
            // Its items (InsertPozycjeToZamowienie) can't be run here: that method names the WPF log.
            filler.InsertZamowienieDataWithSubiekt(sfera, (object)zk);
            zk.Zapisz();

            var zapisany = gt.Subiekt.Kontrahenci.Zapisane.Single();
            Assert.Equal("INS0000000000000042", zapisany.Symbol);
            Assert.Equal("Logo & Spółka", zapisany.Nazwa);
            // Dashes are stripped from the tax number, so 123-456-78-90 is saved as 1234567890.
            Assert.Equal("1234567890", zapisany.Nip);
            Assert.Equal(6, zapisany.Wojewodztwo);
            Assert.Equal("biuro@logo.example", zapisany.Emaile.Elementy.Single().Email);

            var dokument = gt.Subiekt.SuDokumentyManager.Zapisane.Single();
            Assert.Equal("123/KL", dokument.NumerOryginalny);
            // The total 99.50 from the XML is saved with a comma as the decimal separator.
            Assert.Equal("99,50", dokument.PlatnoscKredytKwota);
            // The custom status field keeps dok_Status (10), while the fetch test reads
            // order_status (11) as the order's status.
            Assert.Equal(10, dokument.PoleWlasne[SferaObiektyPrzetwarzane.PW_STATUS_VM]);
            // The pickup point's name from wybranyPunkt is saved with an ID: prefix.
            Assert.Equal("ID:KRA01M", dokument.PoleWlasne[SferaObiektyPrzetwarzane.PW_POCZTEX_POINT]);
            // With no separate shipping address, the notes say delivery goes to the invoice
            // address and list its name, street, postcode and city.
            Assert.Contains("Adres dostawy jak do faktury: Logo Polna 1 30-001 Kraków", (string)dokument.Uwagi);
        }
        [Fact]
        public void AFaxStaysAFaxAndASeparateShippingAddressWinsOverTheInvoiceOne()
        {
            // A fax number is added, and a type 3 address is placed before the type 2 one.
            using var server = new SklepServerStandIn(Zamowienie.Replace("<f_Faks/>", "<f_Faks>126000000</f_Faks>").Replace("<adresy>",
                @"<adresy><adres typ=""3""><dka_Nazwa>Magazyn</dka_Nazwa><dka_Ulica>Leśna 2</dka_Ulica><dka_Kod>31-002</dka_Kod><dka_Miasto>Kraków</dka_Miasto><dka_State>MP</dka_State></adres>"));
            var ws = Shop(server);
            ((IOrdersWebService)ws).FetchNodes(false);
            ws.SetActiveNode(0);
            var gt = new InsERT.GT();
            var sfera = new Sfera(gt);
            sfera.Connect();

            dynamic kontrahent = sfera.DodajKontrahent();
            ws.GetKontrahentDataFiller().Fill(kontrahent, 42);
            dynamic zk = sfera.DodajZK();
            ws.GetZamowienieDataFiller().InsertZamowienieDataWithSubiekt(sfera, (object)zk);

            // The fax number is found among the contractor's phone entries with its Rodzaj flag
            // set to true.
            Assert.Equal<object>(true, ((IEnumerable<dynamic>)kontrahent.Telefony.Elementy).Single(t => t.Numer == "126000000").Rodzaj);
            // The notes now name the type 3 address as the delivery address instead of saying
            // delivery matches the invoice.
            Assert.Contains("UWAGA ! Adres dostawy: Magazyn Leśna 2 31-002 Kraków", (string)zk.Uwagi);
        }

        [Fact]
        public void OrderIsFoundWithItsInvoiceAndLicenceIdentifiersAreNotedOnBoth()
        {
            var gt = new InsERT.GT();
            var sfera = new Sfera(gt);
            sfera.Connect();
            // An order with pack id 57 is saved first, then an invoice linked to it through
            // DoDokumentuId, so the builder can find both from the order's original number.
            var zk = gt.Subiekt.SuDokumentyManager.DodajZK();
            zk.NumerOryginalny = "123/KL";
            zk.PoleWlasne[SferaObiektyPrzetwarzane.PW_PACK_ID] = 57;
            zk.Zapisz();
            var fs = gt.Subiekt.SuDokumentyManager.DodajFS();
            fs.DoDokumentuId = zk.Identyfikator;
            fs.Zapisz();

            var builder = new SferaObiektyPrzetwarzaneBuilder().setSfera(sfera).setLanguageDict(new Texts()).setUserCommunication(new NoChoice());
            // An unknown original number builds nothing.
            Assert.Null(builder.Build("999/KL"));
            SferaObiektyPrzetwarzane obiekty = builder.Build("123/KL");

            // Numbers are joined with the given separator: the original number, then the invoice,
            // then the order.
            Assert.Equal("123/KL|" + fs.NumerPelny + "|" + zk.NumerPelny, obiekty.ReturnAllDocNumbers("|"));
            Assert.False(obiekty.CanGenerateLicense());
            Assert.Equal(57, obiekty.GetPackID());
            // After Build the invoice also carries the order's pack id.
            Assert.Equal(57, fs.PoleWlasne[SferaObiektyPrzetwarzane.PW_PACK_ID]);
            obiekty.SetCzyWygenerowanoAndUwagi_4_6("ID-1");
            // A second identifier does not replace the first: both documents' notes still end with
            // ID-1.
            obiekty.SetCzyWygenerowanoAndUwagi_4_6("ID-2");
            Assert.True(obiekty.CzyWygenerowano());
            Assert.EndsWith(SferaObiektyPrzetwarzane.IDENTYFIKATOR_UWAGI_PREFIX + "ID-1", (string)fs.Uwagi);
            Assert.EndsWith(SferaObiektyPrzetwarzane.IDENTYFIKATOR_UWAGI_PREFIX + "ID-1", (string)zk.Uwagi);
        }
    }
}
