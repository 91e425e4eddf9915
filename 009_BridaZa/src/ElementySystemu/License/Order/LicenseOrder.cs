using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DalbeBex.Database;
using BridaZa.ElementySystemu.License.Status;
using Prism.Mvvm;

namespace BridaZa.ElementySystemu.License.Order
{
    /// <summary>
    /// One licence order (or licence identifiers order) being filled in: its data for the history and the server
    /// (OrderData), the modules offered by the price list for the chosen licence type with the period chosen for each,
    /// and the identifier rows.
    /// </summary>
    public class LicenseOrder : BindableBase
    {
        public enum InstallationTargets { StandAlone, Server }

        /// <summary>The identifier rows of an order: as many as the identifier wizard accepts at once.</summary>
        public const int MAX_IDENTIFIERS = 20;

        internal LicenseStatus LicenseStatus { get; }
        public LicenseOrderData OrderData { get; }
        public LicenseOrderPriceList PriceList { get; private set; }
        public ObservableCollection<LicenseOrderItem> OrderItems { get; } = new ObservableCollection<LicenseOrderItem>();
        public ObservableCollection<IdentifierOrderItemVM> IdentifierItems { get; } = new ObservableCollection<IdentifierOrderItemVM>();

        /// <summary>
        /// A new order; it counts as offline until the price list has come from the server.
        /// </summary>
        internal LicenseOrder(LicenseStatus licenseStatus, bool isIdentifiersOrder)
        {
            LicenseStatus = licenseStatus;
            OrderData = new LicenseOrderData { isIdentifiersOrder = isIdentifiersOrder, offline = true };
        }

        /// <summary>
        /// An order of the history, shown for preview.
        /// </summary>
        internal LicenseOrder(LicenseStatus licenseStatus, LicenseOrderData orderData)
        {
            LicenseStatus = licenseStatus;
            OrderData = orderData;
        }

        /// <summary>
        /// The licence type ordered (single workstation or server); the modules offered follow it.
        /// </summary>
        public DatabaseLocation LicenseType
        {
            get => OrderData.LicenseType;
            set
            {
                if (OrderData.LicenseType == value)
                    return;
                OrderData.LicenseType = value;
                CreateOrderItems();
                RaisePropertyChanged(nameof(LicenseType));
                RaisePropertyChanged(nameof(IsServerLicense));
            }
        }

        public bool IsServerLicense
        {
            get => LicenseType == DatabaseLocation.Server;
            set => LicenseType = value ? DatabaseLocation.Server : DatabaseLocation.Local;
        }

        /// <summary>
        /// The sum of the chosen periods' prices, in grosze.
        /// </summary>
        public int SumaGr => OrderItems.Sum(i => i.Price);

        public string SumaText => LicenseOrderItem.PriceToText(SumaGr);

        public void CreateOrderItemsFromPriceList(LicenseOrderPriceList priceList)
        {
            PriceList = priceList;
            CreateOrderItems();
        }

        /// <summary>
        /// One item for each module or pack that the price list offers for the licence type, in the price list's order.
        /// </summary>
        private void CreateOrderItems()
        {
            foreach (var item in OrderItems)
                item.PropertyChanged -= OrderItem_PropertyChanged;
            OrderItems.Clear();

            if (PriceList?.Items != null)
            {
                foreach (var group in PriceList.Items.Where(i => i.InstallTarget == LicenseType).GroupBy(i => i.displayName))
                {
                    var item = new LicenseOrderItem(group);
                    item.PropertyChanged += OrderItem_PropertyChanged;
                    OrderItems.Add(item);
                }
            }
            RaiseSumChanged();
        }

        private void OrderItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LicenseOrderItem.Price))
                RaiseSumChanged();
        }

        private void RaiseSumChanged()
        {
            RaisePropertyChanged(nameof(SumaGr));
            RaisePropertyChanged(nameof(SumaText));
        }

        public void CreateIdentifierItems()
        {
            IdentifierItems.Clear();
            for (int i = 0; i < MAX_IDENTIFIERS; i++)
                IdentifierItems.Add(new IdentifierOrderItemVM(this, new LicenseOrderData.SendIdentifierItem()));
        }

        /// <summary>
        /// The first missing detail of the order, as a message, or null when the details are complete.
        /// The owner and the invoice need their own details only when they are not the same as the block before them.
        /// </summary>
        public string ValidateErrors()
        {
            var d = OrderData;
            var missing = new List<string>();
            Require(missing, d.institutionName, "nazwa podmiotu");
            Require(missing, d.institutionAddress, "adres podmiotu");
            Require(missing, d.institutionPostalCode, "kod pocztowy podmiotu");
            Require(missing, d.institutionCity, "miejscowość podmiotu");
            if (!d.ownerSameInstitution)
            {
                Require(missing, d.ownerName, "nazwa właściciela licencji");
                Require(missing, d.ownerAddress, "adres właściciela licencji");
                Require(missing, d.ownerPostalCode, "kod pocztowy właściciela licencji");
                Require(missing, d.ownerCity, "miejscowość właściciela licencji");
            }
            Require(missing, d.invoiceNIP, "NIP na fakturze");
            Require(missing, d.invoiceName, "nazwa na fakturze");
            Require(missing, d.invoiceAddress, "adres na fakturze");
            Require(missing, d.invoicePostalCode, "kod pocztowy na fakturze");
            Require(missing, d.invoiceCity, "miejscowość na fakturze");
            Require(missing, d.contactEmail, "e-mail osoby kontaktowej");

            if (missing.Count == 0)
                return null;
            return "Uzupełnij dane zamówienia:\n- " + string.Join("\n- ", missing);
        }

        private static void Require(List<string> missing, string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
                missing.Add(name);
        }

        /// <summary>
        /// Writes the chosen modules, the database and the local date into the order data that is saved and sent.
        /// </summary>
        public void PrepareOrderForSend()
        {
            OrderData.dbIdentifier = LicenseStatus?.DBIdentifier;
            OrderData.dateLocal = DateTime.Now;
            OrderData.orderItems = OrderItems.Select(i => i.SelectedPriceItem).Where(p => p != null).Select(p => new LicenseOrderData.SendOrderItem
            {
                id = p.id,
                moduleSymbol = p.GetModuleSymbolsStr(),
                displayName = p.displayName,
                licenseType = p.licenseType,
                periodDay = p.periodDay,
                price = p.price
            }).ToList();
        }

        /// <summary>
        /// Writes the identifiers typed in (each once) into the order data that is saved and sent.
        /// </summary>
        public void PrepareIdentifiersForSend()
        {
            OrderData.dbIdentifier = LicenseStatus?.DBIdentifier;
            OrderData.dateLocal = DateTime.Now;
            OrderData.identifierItems = IdentifierItems.Where(i => !string.IsNullOrEmpty(i.Identifier))
                .GroupBy(i => i.Identifier).Select(g => g.First().Item).ToList();
        }
    }
}
