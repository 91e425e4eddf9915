/*
 * Builds an on-screen editing form for a licence order. It is paged continuously and cannot be
 * printed. Its sections are, in order, the view's first part, a price list placeholder, each
 * element of the view's second part, the consents part and the next-step text. The price list
 * mirrors Order.OrderItems. It is filled once in the constructor and then rebuilt on every
 * CollectionChanged through a weak event subscription. Dispose removes that subscription, and
 * after that, changes to the collection no longer reach the form.
 */
using DalbeBex.Content.Documents;
using BridaZa.Documents.General;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using Prism.Mvvm;
using System;
using System.Linq;
using System.Collections.Specialized;
using BridaZa.ElementySystemu.License.Order;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document
{
    /// <summary>
    /// Edycja zamówienia licencji
    /// </summary>
    public class LicenseOrderEditDocument : BindableBase, IDocumentMetadata, IDisposable
    {
        private LicenseOrderView _viewSource;


        private KSekcja PriceListSection { get; }

        public LicenseOrderEditBookmarkVM LicenseOrderEditVM { get; }

        public LicenseOrderEditDocument(LicenseOrderEditBookmarkVM licenseOrderEditVM)
        {
            LicenseOrderEditVM = licenseOrderEditVM;

            // Continuous slicing and CanPrint = false make this an on-screen form rather than a
            // printable page.
            Document = new KDokument(this)
            {
                PagesSlicerMode = DalbeBex.Content.Documents.KDocumentMan.SlicerMode.Continuous,
                CanPrint = false
            };
            _viewSource = new LicenseOrderView();

            Document.AddSekcje(new KSekcja(_viewSource.GetFirstPart()), licenseOrderEditVM);
            Document.AddSekcje(PriceListSection = new KSekcja(null), null);
            // The second part yields several elements, and each one becomes its own section.
            Document.AddSekcje(_viewSource.GetSecondPart().Select(x => new KSekcja(x)), licenseOrderEditVM, false);
            Document.AddSekcje(new KSekcja(new OrderConsentsPartView()), licenseOrderEditVM.OrderConsentsVM);
            // The next-step text is taken straight from the view and added with no view model.
            Document.AddSekcje(new KSekcja(_viewSource.txtNextStepInfo), null);

            // Filling the list by hand before subscribing shows the current items at once. Null
            // event args are harmless because the handler never reads them.
            OrderItems_CollectionChanged(LicenseOrderEditVM.Order.OrderItems, null);
            // A weak handler lets the document be collected even while the order's collection
            // lives on.
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(
                LicenseOrderEditVM.Order.OrderItems, "CollectionChanged", OrderItems_CollectionChanged);
        }
        private void OrderItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender must be an ObservableCollection<LicenseOrderItem>, or this cast throws.
            ObservableCollection<LicenseOrderItem> collection = (ObservableCollection<LicenseOrderItem>)sender;

            // Every change action rebuilds the whole list. For example, adding one item to three
            // gives four sections, and removing one gives two.
            PriceListSection.Children_Clear();

            foreach (LicenseOrderItem item in collection)
            {
                // Unlike the summary documents, the item itself is the content, with no wrapping
                // view model.
                PriceListSection.Children_Add(
                    new KSekcja(new ContentControl() { Content = item, Focusable = false })
                    {
                        OptionsAutoTopBorder = 1
                    });
            }
        }

        /// <summary>
        /// This removes the same handler that the constructor registered, so the edit view model's
        /// Order must still point to the same collection.
        /// </summary>
        public void Dispose()
        {
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler(
                LicenseOrderEditVM.Order.OrderItems, "CollectionChanged", OrderItems_CollectionChanged);
            GC.SuppressFinalize(this);
        }

        #region IDocumentMetadata
        public KDocument Document { get; }
        public string DocumentFullId => "Zamówienie_Licencji";
        public System.Windows.Controls.Orientation Orientation => Orientation.Vertical;
        public System.Windows.Thickness Margin => KPageProperties.DefaultPageMargin;
        #endregion

    }
}
