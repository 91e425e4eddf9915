/*
 * Checks licence ordering: a price list parsed from JSON, order items built from it with one
 * chosen period per module, the total, the data prepared for sending, validation of the details,
 * and typed licence identifiers. PriceList gives each test the same four entries, and every order
 * is built with null as its first argument.
 */
using System.Linq;
using BridaZa.ElementySystemu.License.Order;
using DalbeBex.Database;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BridaZa.Tests.Licenses
{
    public class LicenseOrderTests
    {
        // A price list as the licence server sends it ("priceList" node): KORP for a workstation (1 and 2 years),
        // a pack for a workstation (1 year) and KORP for a server (1 year).
        private static LicenseOrderPriceList PriceList()
        {
            var priceList = new LicenseOrderPriceList();
            priceList.LoadFromJson(JObject.Parse(@"{ 'items': [
                { 'id': 1, 'licenseType': 'L', 'displayName': 'KORP', 'moduleSymbols': ['KORP'], 'periodDay': 365, 'price': 50000 },
                { 'id': 2, 'licenseType': 'L', 'displayName': 'KORP', 'moduleSymbols': ['KORP'], 'periodDay': 730, 'price': 90000 },
                { 'id': 3, 'licenseType': 'L', 'displayName': 'Pakiet', 'moduleSymbols': ['KOZE', 'KOLD'], 'periodDay': 365, 'price': 70000 },
                { 'id': 4, 'licenseType': 'S', 'displayName': 'KORP', 'moduleSymbols': ['KORP'], 'periodDay': 365, 'price': 80000 } ] }"));
            return priceList;
        }

        [Fact]
        public void PricesAreFoundByLicenceTypeNameAndPeriod()
        {
            var priceList = PriceList();
            // Server prices come from the 'S' entries and workstation prices from the 'L' ones. A
            // period that is missing, 730 days for a server, gives -1.
            Assert.Equal(80000, priceList.FindPrice(DatabaseLocation.Server, "KORP", 365));
            Assert.Equal(50000, priceList.FindPrice(DatabaseLocation.Local, "KORP", 365));
            Assert.Equal(-1, priceList.FindPrice(DatabaseLocation.Server, "KORP", 730));
        }

        [Fact]
        public void AnOrderTakesOnePeriodPerModuleOfItsLicenceTypeAndSendsThoseChosen()
        {
            var order = new LicenseOrder(null, false);
            order.CreateOrderItemsFromPriceList(PriceList());

            // A workstation order shows only the 'L' entries, and the two KORP periods fold into
            // one item, which leaves two items.
            Assert.Equal(new[] { "KORP", "Pakiet" }, order.OrderItems.Select(i => i.DisplayName));
            var korp = order.OrderItems[0];
            korp.Rok1Check = true;
            // Choosing two years unchecks one year, since an item keeps a single period.
            korp.Rok2Check = true;
            korp.Rok3Check = true; // not in the price list: the two years stay chosen
            order.OrderItems[1].Rok1Check = true;
            Assert.False(korp.Rok1Check);
            // Trace: KORP for 730 days at 90000, plus the pack for 365 days at 70000.
            Assert.Equal(90000 + 70000, order.SumaGr);

            order.PrepareOrderForSend();
            // Each sent item carries the id, period and price of its chosen entry, and a pack's
            // module symbols are joined with a comma and a space.
            Assert.Equal(new[] { (2, 730, 90000), (3, 365, 70000) }, order.OrderData.orderItems.Select(i => (i.id, i.periodDay, i.price)));
            Assert.Equal("KOZE, KOLD", order.OrderData.orderItems[1].moduleSymbol);

            // A server licence offers the server prices only; the choices made for a workstation are gone.
            order.IsServerLicense = true;
            Assert.Equal(0, order.SumaGr);
            order.OrderItems.Single().Rok1Check = true;
            Assert.Equal(80000, order.SumaGr);
        }

        [Fact]
        public void TheOrdersDetailsAreCompleteOnlyWithTheOwnersAndInvoicesOwnWhenTheyDiffer()
        {
            var order = new LicenseOrder(null, false);
            var d = order.OrderData;
            d.institutionName = "Poradnia"; d.institutionAddress = "ul. Długa 1"; d.institutionPostalCode = "00-001"; d.institutionCity = "Warszawa";
            d.contactEmail = "a@b.pl";
            // A null result means no errors. Here the invoice NIP is reported missing until
            // invoiceSameOwner and institutionNIP are set.
            Assert.Contains("NIP na fakturze", order.ValidateErrors());

            d.invoiceSameOwner = true;
            d.institutionNIP = "1234567890";
            Assert.Null(order.ValidateErrors());

            // Once the owner differs from the institution, the owner's own name becomes required.
            d.ownerSameInstitution = false;
            Assert.Contains("nazwa właściciela licencji", order.ValidateErrors());
        }

        [Fact]
        public void AnIdentifierTypedIntoAnIdentifiersOrderIsRefusedWithoutTheLicenceHelper()
        {
            var order = new LicenseOrder(null, true);
            order.CreateIdentifierItems();
            // Typing an identifier starts a check on a task, and the first row's check ends within
            // five seconds with errors.
            order.IdentifierItems[0].Identifier = " abcd-efgh ";
            order.IdentifierItems[1].Identifier = "ABCD-EFGH";

            Assert.True(order.IdentifierItems[0].CheckingTask.Wait(5000));
            Assert.True(order.IdentifierItems[0].HasErrors);
            // A row that nothing was typed into starts no check.
            Assert.Null(order.IdentifierItems[2].CheckingTask);

            order.PrepareIdentifiersForSend();
            // Only ABCD-EFGH is sent, so neither the first row, which has errors, nor the empty
            // third row is in the list.
            Assert.Equal(new[] { "ABCD-EFGH" }, order.OrderData.identifierItems.Select(i => i.licenseIdentifier));
        }
    }
}
