/*
 * Summary-step bookmark for an identifier-based license order, sharing the controller's order and
 * a consents model. A private IdentifierOrderSummaryDocument is created on first use through
 * either Content or RefreshOrderItems and then reused, so a refresh acts on the same document that
 * is displayed. Description and active state raise a notification only on a real change, and the
 * style is always Preview.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document;
using Prism.Commands;
using Prism.Mvvm;
using System.ComponentModel;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public class IdentifierOrderSummaryBookmarkVM : BindableBase, IBookmark, IContent
    {
        private IdentifierOrderDockWindowController _controller;
        private IdentifierOrderSummaryDocument _orderDocument;
        private string _decription;
        /// <summary>
        /// Starts as true, so the bookmark is active from creation.
        /// </summary>
        private bool _bookmarkIsActive = true;

        public LicenseOrder Order { get; }

        public OrderConsentsVM OrderConsentsVM { get; }

        public IdentifierOrderSummaryBookmarkVM(IdentifierOrderDockWindowController controller, OrderConsentsVM orderConsentsVM)
        {
            _controller = controller;
            this.Order = _controller.Order;
            this.OrderConsentsVM = orderConsentsVM;
        }
        /// <summary>
        /// If Content has not been read yet, this call first creates the document and then
        /// refreshes its items.
        /// </summary>
        public void RefreshOrderItems()
        {
            this.OrderDocument.RefreshOrderItems();
        }
        private IdentifierOrderSummaryDocument OrderDocument => _orderDocument ??= new IdentifierOrderSummaryDocument(this);

        public string Title => "Podsumowanie";
        public string Description
        {
            get => _decription;
            set
            {
                if (string.Equals(_decription, value, System.StringComparison.Ordinal))
                    return;

                _decription = value;
                RaisePropertyChanged();
            }
        }
        public bool BookmarkIsActive
        {
            get => _bookmarkIsActive;
            set
            {
                if (_bookmarkIsActive == value)
                    return;

                _bookmarkIsActive = value;
                RaisePropertyChanged();
            }
        }
        public IContentView Content => this.OrderDocument.Document;

        StyleResourcesType IContent.CurrentStyleType 
        { 
            get => StyleResourcesType.Preview; 
            // Assignments are ignored and raise no notification, so the style stays Preview.
            set
            {
            }
        }
    }
}
