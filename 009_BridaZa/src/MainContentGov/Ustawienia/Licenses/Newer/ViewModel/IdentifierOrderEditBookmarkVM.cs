/*
 * Edit-step bookmark for an identifier-based license order. It takes the order from the controller
 * and holds a consents model that the edit document can use. Its content is an
 * IdentifierOrderEditDocument that is built on the first read of Content and then reused.
 * Description and active state raise a notification only on a real change, and the style is fixed
 * to Edit.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using Prism.Mvvm;
using System.ComponentModel;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public class IdentifierOrderEditBookmarkVM : BindableBase, IBookmark, IContent
    {
        private IdentifierOrderEditDocument _orderDocument;
        private string _decription;
        /// <summary>
        /// Starts as true, so the bookmark is active from creation.
        /// </summary>
        private bool _bookmarkIsActive = true;

        public IdentifierOrderDockWindowController Controller { get; }

        public BridaZa.ElementySystemu.License.Order.LicenseOrder Order { get; }

        public OrderConsentsVM OrderConsentsVM { get; }

        public IdentifierOrderEditBookmarkVM(IdentifierOrderDockWindowController controller, OrderConsentsVM orderConsentsVM)
        {
            this.Controller = controller;
            // The order is read once at construction, so later replacing the controller's Order
            // does not affect this bookmark.
            this.Order = this.Controller.Order;
            this.OrderConsentsVM = orderConsentsVM;
        }

        public string Title => "Wprowadź licencje";
        public string Description
        {
            get => _decription;
            set
            {
                // The comparison is ordinal, so a value that differs only in case still counts as
                // a change and notifies.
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
        /// <summary>
        /// The document is created on the first read, with this view model passed in, and cached;
        /// every later read returns that same document's view.
        /// </summary>
        public IContentView Content => (_orderDocument ??= new IdentifierOrderEditDocument(this)).Document;

        StyleResourcesType IContent.CurrentStyleType
        {
            get => StyleResourcesType.Edit;
            set
            {
                // The getter always returns Edit, so any other assigned value raises a
                // notification without being stored.
                if (((IContent)this).CurrentStyleType == value)
                    return;

                RaisePropertyChanged();
            }
        }
    }
}
