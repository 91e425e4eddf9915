/*
 * Drives the license overview bookmark. It exposes the license status and order history held by
 * the shared DockWindowLicensesController and turns row actions into calls on the controller's
 * LicenseMethods. Its Content is a LicensesOverviewDocument when the user may view licenses, and a
 * no-permission message view model otherwise; either one is created on first access and reused
 * afterwards. Edit permission decides both the initial CanPrintLicenses flag and whether printing
 * runs. A successful send of an unsent order switches the bookmark strip to the notices bookmark.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using Prism.Commands;
using Prism.Mvvm;
using System;
using DalbeBex.Common;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using static BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View.NoPermisionInformationView;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Extra;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public class LicensesOverviewBookmarkVM : BindableBase, IBookmark, IContent
    {
        /// <summary>
        /// This is the source of permissions, license data, helper methods, the dock window and the
        /// bookmark components, and every command goes through it.
        /// </summary>
        private DockWindowLicensesController _licensesController;
        private LicensesOverviewDocument _overviewDocument;
        private NoPermisionInformationVM _noPermisionInformationVM;
        private bool _canPrintLicenses;

        #region licenses and history payments
        public LicenseStatusVM LicenseStatusVM => _licensesController.LicenseStatusVM;

        public OrdersHistoryVM OrdersHistoryVM => _licensesController.OrdersHistoryVM;

        public DelegateCommand<LicenseVMItem> ShowLicenseDetailsCommand { get; }
        public DelegateCommand<LicenseVMItem> PrintLicenseCommand { get; }
        public DelegateCommand<HistoryVMItem> ShowHistoryDetailsCommand { get; }
        public DelegateCommand<HistoryVMItem> SendUnsendedOrderCommand { get; }
        public DelegateCommand<HistoryVMItem> SaveUnsendedOrderCommand { get; }

        public bool CanPrintLicenses
        {
            get => _canPrintLicenses;
            set
            {
                if (_canPrintLicenses == value)
                    return;
                _canPrintLicenses = value;
                RaisePropertyChanged(nameof(CanPrintLicenses));
            }
        }

        #endregion licenses and history payments

        public LicensesOverviewBookmarkVM(DockWindowLicensesController licensesControler)
        {
            _licensesController = licensesControler;

            // Writing to the field rather than the property raises no change notification during
            // construction; the flag reflects edit permission as it stood at this moment.
            _canPrintLicenses = _licensesController.HasUserPermisionForEdit;

            ShowLicenseDetailsCommand = new DelegateCommand<LicenseVMItem>(ShowLicenseDetailsExecute);
            PrintLicenseCommand = new DelegateCommand<LicenseVMItem>(PrintLicenseExecute);
            ShowHistoryDetailsCommand = new DelegateCommand<HistoryVMItem>(ShowHistoryDetailsExecute);
            SendUnsendedOrderCommand = new DelegateCommand<HistoryVMItem>(SendUnsendedOrderExecute);
            SaveUnsendedOrderCommand = new DelegateCommand<HistoryVMItem>(SaveUnsendedOrderExecute);
        }

        #region Commands
        private void ShowLicenseDetailsExecute(LicenseVMItem item)
        {
            _licensesController.LicenseMethods.ShowLicenseDetails(item);
        }
        private void PrintLicenseExecute(LicenseVMItem item)
        {
            // Permission is checked again when the command executes, so a user without edit
            // permission gets no preview from this command.
            if (!_licensesController.HasUserPermisionForEdit)
                return;

            // The preview covers the whole LicenseStatusVM, and its preview configuration is
            // stored in the signed-in user's settings.
            var customizedPrintLicense = new PrintLicenseCreator(LicenseStatusVM, _licensesController.BridaZaWindow.UserIdentity.Settings);

            customizedPrintLicense.ShowPrintPreviewForPrintLicense(_licensesController.DockWindow);
        }

        private void ShowHistoryDetailsExecute(HistoryVMItem item)
        {
            _licensesController.LicenseMethods.ShowHistoryDetailsWindow(item.OrderRef.OrderData);
        }

        private void SendUnsendedOrderExecute(HistoryVMItem item)
        {
            // SendUnsendedOrder reports whether the send succeeded, and only a true result makes
            // the notices bookmark the current one.
            if (_licensesController.LicenseMethods.SendUnsendedOrder(item.OrderRef.OrderData))
                _licensesController.ComponentsManager.GetComponent<BookmarkComponent>().CurrentBookmarkSelected = _licensesController.NoticesBookmark;
        }
        private void SaveUnsendedOrderExecute(HistoryVMItem item)
        {
            // Unlike sending, saving an unsent order is not followed by any bookmark change.
            _licensesController.LicenseMethods.SaveUnsendedOrder(item.OrderRef.OrderData);
        }
        #endregion

        #region IBookmark interface

        public string Title => "Przegląd licencji";

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public bool BookmarkIsActive => true;

        public IContentView Content
        {
            get
            {
                // Permission is read on every access, but each branch caches its object in a
                // field, so later accesses return the same document or message instance for that
                // branch.
                if (_licensesController.HasUserPermisionForView)
                {
                    // The second argument is true exactly when the user lacks edit permission.
                    return (_overviewDocument ??= new LicensesOverviewDocument(this, !_licensesController.HasUserPermisionForEdit)).Document;
                }
                else
                {
                    return _noPermisionInformationVM ??= new NoPermisionInformationVM();
                }
            }
        }

        StyleResourcesType IContent.CurrentStyleType
        {
            get { return StyleResourcesType.Preview; }
            set
            {
                // The getter always returns Preview, so this check returns early only for Preview.
                // Any other value raises a change notification, but nothing is stored and the
                // getter still returns Preview.
                if (((IContent)this).CurrentStyleType == value)
                    return;

                RaisePropertyChanged(nameof(IContent.CurrentStyleType));
            }
        }
        #endregion IBookmark interface
    }
}
