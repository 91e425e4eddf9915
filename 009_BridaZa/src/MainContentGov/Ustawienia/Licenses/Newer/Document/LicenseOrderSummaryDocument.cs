/*
 * Builds a page document that summarises a licence order, in four sections. In order, these are
 * the first part of LicenseOrderView, an empty placeholder for the order lines, each element of
 * the view's second part, and the consents part. The document has the same shape as the identifier
 * summary. It differs in its source view and in filling the placeholder with sent order items.
 * Nothing is listed until RefreshOrderItems runs, and each run clears the section and rebuilds it
 * from the current order data.
 */
using DalbeBex.Content.Documents;
using BridaZa.Documents.General;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using Prism.Mvvm;
using System.Linq;
using System.Windows.Controls;
using BridaZa.ElementySystemu.License.Order;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document
{
    /// <summary>
    /// Podsumowanie zamówienia licencji
    /// </summary>
    public class LicenseOrderSummaryDocument : BindableBase, IDocumentMetadata
    {
        private LicenseOrderView _viewSource;

        private KSekcja OrderItemsSection { get; }

        public LicenseOrderSummaryBookmarkVM LicenseOrderSummaryVM { get; }

        /// <summary>
        /// Resolved through the view model on each access, so a refresh always reads its current
        /// order.
        /// </summary>
        public LicenseOrderData OrderData => LicenseOrderSummaryVM.Order.OrderData;

        public LicenseOrderSummaryDocument(LicenseOrderSummaryBookmarkVM licenseOrderSummaryVM)
        {
            LicenseOrderSummaryVM = licenseOrderSummaryVM;

            Document = new KDokument(this);
            _viewSource = new LicenseOrderView();

            Document.AddSekcje(new KSekcja(_viewSource.GetFirstPart()), licenseOrderSummaryVM);
            // The placeholder is kept in a property, so RefreshOrderItems can fill it in place
            // between the two view parts.
            Document.AddSekcje(OrderItemsSection = new KSekcja(null), null);
            // Each element of the second part becomes its own section, in the same way as in the
            // edit document.
            Document.AddSekcje(_viewSource.GetSecondPart().Select(x => new KSekcja(x)), licenseOrderSummaryVM, false);
            Document.AddSekcje(new KSekcja(new OrderConsentsPartView()), licenseOrderSummaryVM.OrderConsentsVM);
        }
        public void RefreshOrderItems()
        {
            // Clearing first makes the list a full rebuild. For example, five items after a
            // refresh give five sections, whatever was there before.
            OrderItemsSection.Children_Clear();

            foreach (LicenseOrderData.SendOrderItem item in OrderData.orderItems)
            {
                // Each sent item is wrapped in a view model, which the data templates then render.
                SendOrderItemVM itemVM = new SendOrderItemVM(item);

                OrderItemsSection.Children_Add(
                    new KSekcja(new ContentControl() { Content = itemVM, Focusable = false })
                    {
                        OptionsAutoTopBorder = 1
                    });
            }
        }

        #region IDocumentMetadata
        public KDocument Document { get; }
        /// <summary>
        /// This is the same identifier that the edit and identifier-summary documents return.
        /// </summary>
        public string DocumentFullId => "Zamówienie_Licencji";
        public System.Windows.Controls.Orientation Orientation => Orientation.Vertical;
        public System.Windows.Thickness Margin => KPageProperties.DefaultPageMargin;
        #endregion
    }
}
