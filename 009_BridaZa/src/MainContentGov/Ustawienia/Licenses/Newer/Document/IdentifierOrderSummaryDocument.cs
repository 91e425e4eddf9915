/*
 * Builds a page document that summarises an identifier order, in four sections. In order, these
 * are the first part of IdentifiersOrderView, an empty placeholder for the order lines, the view's
 * second part, and the consents part. The placeholder is kept in a property. RefreshOrderItems
 * fills it from the order data behind the view model, clearing it first so that each call rebuilds
 * it. Until RefreshOrderItems is called, the document shows no identifier lines.
 */
using DalbeBex.Content.Documents;
using BridaZa.Documents.General;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using Prism.Mvvm;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document
{
    /// <summary>
    /// Podsumowanie zamówienia identyfikatorów
    /// </summary>
    public class IdentifierOrderSummaryDocument : BindableBase, IDocumentMetadata
    {

        private IdentifiersOrderView _viewSource;

        private KSekcja IdentifiersListSection { get; }

        public IdentifierOrderSummaryBookmarkVM IdentifierOrderSummaryVM { get; }

        /// <summary>
        /// Resolved through the view model on each access, so a refresh uses whatever order data it
        /// currently holds.
        /// </summary>
        public LicenseOrderData OrderData => IdentifierOrderSummaryVM.Order.OrderData;


        public IdentifierOrderSummaryDocument(IdentifierOrderSummaryBookmarkVM identifierOrderSummaryVM)
        {
            IdentifierOrderSummaryVM = identifierOrderSummaryVM;

            Document = new KDokument(this);
            _viewSource = new IdentifiersOrderView();

            Document.AddSekcje(new KSekcja(_viewSource.GetFirstPart()), identifierOrderSummaryVM);
            // The empty section is kept so RefreshOrderItems can fill it later. It sits between
            // the two view parts, so the lines print in that position.
            Document.AddSekcje(IdentifiersListSection = new KSekcja(null), null);
            Document.AddSekcje(_viewSource.GetSecondPart(), identifierOrderSummaryVM);
            Document.AddSekcje(new KSekcja(new OrderConsentsPartView()), identifierOrderSummaryVM.OrderConsentsVM);
        }
        public void RefreshOrderItems()
        {
            // Clearing first makes repeated refreshes replace the lines rather than add
            // duplicates. For example, two calls with three items leave three sections, not six.
            IdentifiersListSection.Children_Clear();

            foreach (LicenseOrderData.SendIdentifierItem item in OrderData.identifierItems)
            {
                // Each identifier item gets its own view model, built with a null first argument,
                // and is shown through the registered data template.
                IdentifierOrderItemVM itemVM = new IdentifierOrderItemVM(null, item);

                IdentifiersListSection.Children_Add(
                    new KSekcja(new ContentControl() { Content = itemVM, Focusable = false })
                    {
                        OptionsAutoTopBorder = 1
                    });
            }
        }

        #region IDocumentMetadata
        public KDocument Document { get; }
        public string DocumentFullId => "Zamówienie_Licencji";
        public System.Windows.Controls.Orientation Orientation => Orientation.Vertical;
        public System.Windows.Thickness Margin => KPageProperties.DefaultPageMargin;
        #endregion
    }
}
