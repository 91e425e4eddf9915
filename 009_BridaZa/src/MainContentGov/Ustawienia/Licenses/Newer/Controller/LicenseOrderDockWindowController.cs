/*
 * Drives a bookmarked dock window for buying licence modules, or shows a saved order read-only
 * when order data is given. A new order starts with only a price-list loading bookmark. Once the
 * price list arrives, NotifyPriceListLoaded builds the consents from it, adds edit, summary and
 * send bookmarks, and removes the loading bookmark. Until then OrderEditBookmark is null, so
 * IsHistoryPreview is true and bookmark changes are not validated. Switching to the summary runs a
 * permission check and HasErrorsVerbatim before the order is prepared and sending is enabled.
 */
using DalbeBex;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Events;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.Modules;
using DalbeBex.Content.Printer;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Documents.General;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Providers.Users;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Configs;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;
using System.Threading;
using System.Windows;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller
{
	/// <summary>
	/// Kontroler okna wprowadzania zamówienia nowego formatu licencji.
	/// </summary>
	public class LicenseOrderDockWindowController : DockWindowBookmarksController, IOrderController
	{
		/// <summary>
		/// Assigned in both constructor branches; no path returns early.
		/// </summary>
		private readonly LicenseOrder _licenseOrder;

		#region Bookmarks

		private LoadingPriceListBookmarkVM _loadingPriceListBookmark;
		public LoadingPriceListBookmarkVM LoadingPriceListBookmark
		{
			get => _loadingPriceListBookmark;
			private set
			{
				if (Equals(_loadingPriceListBookmark, value)) return;
				_loadingPriceListBookmark = value;
				RaisePropertyChanged(nameof(LoadingPriceListBookmark));
			}
		}

		private LicenseOrderEditBookmarkVM _orderEditBookmark;
		public LicenseOrderEditBookmarkVM OrderEditBookmark
		{
			get => _orderEditBookmark;
			private set
			{
				if (Equals(_orderEditBookmark, value)) return;
				_orderEditBookmark = value;
				// IsHistoryPreview depends on this property, so it is raised as well; it turns
				// false once NotifyPriceListLoaded assigns the edit bookmark.
				RaisePropertyChanged(nameof(IsHistoryPreview));
				RaisePropertyChanged(nameof(OrderEditBookmark));
			}
		}

		private LicenseOrderSummaryBookmarkVM _summaryBookmark;
		public LicenseOrderSummaryBookmarkVM SummaryBookmark
		{
			get => _summaryBookmark;
			private set
			{
				if (Equals(_summaryBookmark, value)) return;
				_summaryBookmark = value;
				RaisePropertyChanged(nameof(SummaryBookmark));
			}
		}

		private LicenseOrderSendBookmarkVM _sendBookmark;
		public LicenseOrderSendBookmarkVM SendBookmark
		{
			get => _sendBookmark;
			private set
			{
				if (Equals(_sendBookmark, value)) return;
				_sendBookmark = value;
				RaisePropertyChanged(nameof(SendBookmark));
			}
		}

		#endregion

		#region StatusLicencji - serwis, magazyn, eksport itp.

		internal LicenseStatus LicenseStatusH { get; }
		public LicenseStatusVM LicenseStatusVM { get; }

		#endregion

		#region Properties

		public IBridaZaWindow BridaZaWindow { get; }
		public IBridaZaConfig BridaZaConfig => LicenseStatusH.KKConfig;
		public LicenseOrder Order => _licenseOrder;
		/// <summary>
		/// True in preview mode, and also while the price list is loading, before
		/// NotifyPriceListLoaded sets OrderEditBookmark.
		/// </summary>
		public bool IsHistoryPreview => OrderEditBookmark == null;

		#endregion

		#region Constructors

		public LicenseOrderDockWindowController(IBridaZaWindow bridaZaWindow, LicenseOrderData orderData = null)
		{
			BridaZaWindow = bridaZaWindow;
			LicenseStatusH = bridaZaWindow.UserIdentity.LicenseStatusH as LicenseStatus;
			LicenseStatusVM = new LicenseStatusVM(LicenseStatusH);

			Modules.Add(new MagnificationModule(this));
			Modules.Add(new PrinterModule(this, new StyleResources(KDokument.DEFINICJE_STYLE_DEFAULT_PATH), new PrintPreviewConfigLoadSave(bridaZaWindow.UserIdentity.Settings)));

			var componentBookmark = ComponentsManager.GetComponent<BookmarkComponent>();

			if (orderData == null)
			{
				Title = "Zamów licencje";
				// Registers the view for the loading bookmark's view model, which only this path
				// creates.
				DataTemplateSelector.AddDataTemplate(typeof(LoadingPriceListBookmarkVM), typeof(LoadingPriceListView));

				// Passes false here, and no identifier items are created, unlike in the identifier
				// window.
				_licenseOrder = new LicenseOrder(LicenseStatusH, false);

				LoadingPriceListBookmark = new LoadingPriceListBookmarkVM(this);
				componentBookmark.AddBookmark(LoadingPriceListBookmark);

				componentBookmark.CurrentBookmarkSelected = LoadingPriceListBookmark;
			}
			else
			{
				Title = "Podgląd zamówienia";

				// Both the order and its consents are rebuilt from the saved data, and the summary
				// is refreshed immediately.
				_licenseOrder = new LicenseOrder(LicenseStatusH, orderData);
				var orderConsents = new OrderConsentsVM(BridaZaConfig, BridaZaWindow.UserIdentity, orderData);
				orderConsents.LoadTermsURLFromServer();

				SummaryBookmark = new LicenseOrderSummaryBookmarkVM(this, orderConsents);
				componentBookmark.AddBookmark(SummaryBookmark);
				SummaryBookmark.RefreshOrderItems();

				componentBookmark.CurrentBookmarkSelected = SummaryBookmark;
			}
		}

		#endregion

		#region Overrides

		protected override void DockWindow_OnClosing(object sender, DockWindowClosingArgs e)
		{
			// SendBookmark is null in preview mode and until the price list has loaded; in those
			// cases closing goes to the base handling.
			var cancel = SendBookmark?.CheckPossibilityToClose();
			if (cancel != null)
				e.CancelConent = cancel;
			else
			{
				// If the price list is still loading, the loading bookmark is told the window is
				// closing; after NotifyPriceListLoaded this bookmark is null and the call is
				// skipped.
				if (LoadingPriceListBookmark != null)
					LoadingPriceListBookmark.OnClosed();
				base.DockWindow_OnClosing(sender, e);
			}
		}

		/// <summary>
		/// Receives the price list response, and the consents take their terms URL from this JSON.
		/// New bookmarks are added before the loading one is removed. Clearing
		/// LoadingPriceListBookmark also makes the closing handler skip OnClosed.
		/// </summary>
		internal void NotifyPriceListLoaded(JObject webReceive)
		{
			var orderConsents = new OrderConsentsVM(BridaZaConfig, BridaZaWindow.UserIdentity);
			orderConsents.LoadTermsURLFromPriceList(webReceive);

			BookmarkComponent componentBookmark = ComponentsManager.GetComponent<BookmarkComponent>();

			OrderEditBookmark = new LicenseOrderEditBookmarkVM(this, orderConsents);
			componentBookmark.AddBookmark(OrderEditBookmark);

			SummaryBookmark = new LicenseOrderSummaryBookmarkVM(this, orderConsents);
			componentBookmark.AddBookmark(SummaryBookmark);

			SendBookmark = new LicenseOrderSendBookmarkVM(this);
			componentBookmark.AddBookmark(SendBookmark);

			componentBookmark.RemoveBookmark(LoadingPriceListBookmark);
			LoadingPriceListBookmark = null;
		}

		protected override void BookmarkChanging(object sender, BookmarkChangingkEventArgs e)
		{
			// Nothing is validated while the price list loads or in preview mode.
			if (IsHistoryPreview)
				return;

			if (e.NewChosenBookmark is LicenseOrderSummaryBookmarkVM)
			{
				// The permission check applies only when the current principal is a KomPrincipal.
				if (Thread.CurrentPrincipal is KomPrincipal komPrincipal)
				{
					if (!komPrincipal.AllowedTo(Functionalities.PermissionToLicenseOrder))
					{
						MessageBox.Show($"Aktualnie nie posiadasz uprawnienia \"{ResourcesText.GetPermisionName(Functionalities.PermissionToLicenseOrder)}\". Skontaktuj się z administratorem.", "Brak uprawnień", MessageBoxButton.OK, MessageBoxImage.Exclamation);
						e.Cancel = true;
						return;
					}
				}

				if (HasErrorsVerbatim())
				{
					e.Cancel = true;
					return;
				}

				// Runs only after permission and validation have passed, so the summary shows the
				// prepared order and sending becomes reachable.
				_licenseOrder.PrepareOrderForSend();
				SummaryBookmark.RefreshOrderItems();
				SendBookmark.BookmarkIsActive = true;
			}
		}

		/// <remarks>Celowo takie durnostojki bez luźniejszej walidacji</remarks>
		private bool HasErrorsVerbatim()
		{
			// Checks run in a fixed order and stop at the first failure: order validation, a
			// SumaGr of exactly 0, then required consents. The result of this first
			// ValidateAcceptances(false) call is ignored.
			string error = _licenseOrder.ValidateErrors();
			OrderEditBookmark.OrderConsentsVM.ValidateAcceptances(false);

			if (error != null)
			{
				MessageBox.Show(error, "Zamówienie wypełnione nieprawidłowo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return true;
			}
			else if (_licenseOrder.SumaGr == 0)
			{
				// Only a SumaGr of exactly 0 is rejected here, with a message asking the user to
				// choose modules.
				MessageBox.Show("Proszę wybrać kupowane moduły.", "Zamówienie wypełnione nieprawidłowo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return true;
			}
			else if (!OrderEditBookmark.OrderConsentsVM.ValidateAcceptances(true))
			{
				MessageBox.Show("Proszę zaznaczyć wymagane zgody.", "Zamówienie wypełnione nieprawidłowo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return true;
			}
			// Consents are written into the order data only after every check has passed.
			OrderEditBookmark.OrderConsentsVM.UpdateAgreements(Order.OrderData);
			return false;
		}

		/// <summary>
		/// Intended only after the price list has loaded; before that, and in preview mode,
		/// OrderEditBookmark is null.
		/// </summary>
		public void LockEditAndSummaryBookmark()
		{
			OrderEditBookmark.BookmarkIsActive = false;
			SummaryBookmark.BookmarkIsActive = false;
		}

		public void CloseOrder()
		{
			CloseContent();
		}

		#endregion
	}
}
