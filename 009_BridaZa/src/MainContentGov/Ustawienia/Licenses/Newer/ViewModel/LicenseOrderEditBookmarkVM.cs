/*
 * Backs the bookmark tab where a license order is filled in. It takes the order from the dock
 * window controller and exposes it alongside a consents view model. It supplies its view from a
 * LicenseOrderEditDocument that is built lazily and given this view model. Description and
 * BookmarkIsActive raise change notifications through BindableBase so bound views update, and the
 * style type is fixed to edit.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document;

using Prism.Mvvm;

using System;
using System.ComponentModel;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    /// <summary>
    /// View-Model zakładki edycji zamówienia licencji
    /// </summary>
    public class LicenseOrderEditBookmarkVM : BindableBase, IBookmark, IContent
    {
        #region Properties
        /// <summary>
        /// Zamówienie licencji
        /// </summary>
        public LicenseOrder Order { get; }

        public OrderConsentsVM OrderConsentsVM { get; }
        #endregion

        #region Fields
        private LicenseOrderDockWindowController _controller;

        private LicenseOrderEditDocument _orderDocument;

        private string _description;
        #endregion

        #region Constructors
        public LicenseOrderEditBookmarkVM(LicenseOrderDockWindowController controller, OrderConsentsVM orderConsentsVM)
        {
            _controller = controller;
            // Order is read once from the controller here, so a later change to the controller's
            // Order does not show up in this property.
            Order = _controller.Order;
            OrderConsentsVM = orderConsentsVM;
        }
        #endregion

        #region IBookmark Members
        public string Title => "Wypełnij zamówienie";

        public string Description
        {
            get => _description;
            set
            {
                // The comparison is ordinal, so values that differ only in case still count as
                // changes and raise a notification. An equal value, including null replacing null,
                // raises nothing.
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;

                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// A new bookmark starts out active.
        /// </summary>
        private bool _isActive = true;

        /// <summary>
        /// Czy zakładka jest aktywna
        /// </summary>
        public bool BookmarkIsActive
        {
            get => _isActive;
            set
            {
                if (_isActive == value)
                    return;

                SetProperty(ref _isActive, value, nameof(BookmarkIsActive));
            }
        }
        #endregion

        #region IContent Members
        public IContentView Content
        {
            // The document is built on the first read and then reused, so every read returns the
            // same document's view.
            get
            {
                // Dokument
                if (_orderDocument == null)
                    _orderDocument = new LicenseOrderEditDocument(this);

                return _orderDocument.Document;
            }
        }

        StyleResourcesType IContent.CurrentStyleType
        {
            get => StyleResourcesType.Edit;
            set
            {
                // The getter always returns Edit, so only a value other than Edit gets past this
                // check. That value is not stored, and later reads still return Edit.
                if (((IContent)this).CurrentStyleType == value)
                    return;

                OnPropertyChanged(nameof(DalbeBex.Content.DockWindows.Interface.IContent.CurrentStyleType));
            }
        }

        #endregion
    }
}
