/*
 * Drives a bookmarked dock window in which the user enters licence identifiers they already hold,
 * or shows a saved order read-only when order data is passed in. With no order data, the
 * constructor first tests the connection. It then builds a LicenseOrder with identifier items and
 * adds edit, summary and send bookmarks that share one OrderConsentsVM. With order data, only a
 * summary bookmark exists, so EditBookmark stays null and IsHistoryPreview is true. Moving to the
 * summary bookmark runs a permission check and then HasErrorsVerbatim. Only when both pass are the
 * identifiers prepared, the summary refreshed and the send bookmark enabled.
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
using BridaZa.ElementySystemu.License.Com;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Configs;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller
{
	/// <summary>
	/// Kontroler okna wprowadzania zamówienia na identyfikatory licencji.
	/// </summary>
	public class IdentifierOrderDockWindowController : DockWindowBookmarksController, IOrderController
	{
		/// <summary>
		/// Assigned in both constructor branches, but it stays null when the connection test fails
		/// and the constructor returns early; Order then returns null.
		/// </summary>
		private readonly LicenseOrder _licenseOrder;

		#region Bookmarks

		private IdentifierOrderEditBookmarkVM _editBookmark;
		public IdentifierOrderEditBookmarkVM EditBookmark
		{
			get => _editBookmark;
			private set
			{
				if (Equals(_editBookmark, value)) return;
				_editBookmark = value;
				// IsHistoryPreview is derived from this property, so its change is announced as
				// well; assigning the same instance raises nothing.
				RaisePropertyChanged(nameof(IsHistoryPreview));
				RaisePropertyChanged(nameof(EditBookmark));
			}
		}

		private IdentifierOrderSummaryBookmarkVM _summaryBookmark;
		public IdentifierOrderSummaryBookmarkVM SummaryBookmark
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
		/// True in preview mode, and also after a failed connection test, because EditBookmark is
		/// only set after that test passes.
		/// </summary>
		public bool IsHistoryPreview => EditBookmark == null;

		#endregion

		#region Constructors

		public IdentifierOrderDockWindowController(IBridaZaWindow bridaZaWindow, LicenseOrderData orderData = null)
		{
			BridaZaWindow = bridaZaWindow;
			// If the identity's status object is not a LicenseStatus, this is null, and
			// BridaZaConfig would then fail when read.
			LicenseStatusH = bridaZaWindow.UserIdentity.LicenseStatusH as LicenseStatus;
			LicenseStatusVM = new LicenseStatusVM(LicenseStatusH);

			Modules.Add(new MagnificationModule(this));
			// Print styles come from the default style path, and print preview settings are loaded
			// from and saved to the user's settings.
			Modules.Add(new PrinterModule(this, new StyleResources(KDokument.DEFINICJE_STYLE_DEFAULT_PATH), new PrintPreviewConfigLoadSave(bridaZaWindow.UserIdentity.Settings)));

			var componentBookmark = ComponentsManager.GetComponent<BookmarkComponent>();

			if (orderData == null)
			{
				Title = "Wprowadź licencje";
				// A non-null result is an error message: the window then shows it and builds no
				// order and no bookmarks.
				var error = CheckInternetCon.TestKKK();
				if (error != null)
				{
					// Queued on the dispatcher at Loaded priority rather than assigned directly,
					// so InnerWindow is set after the constructor has returned.
					bridaZaWindow.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Func<IControl>(() => InnerWindow = new MessageBoxVM(error, "Błąd krytyczny")));
					return;
				}

				// Passes true here, whereas the purchase window passes false;
				// CreateIdentifierItems fills the IdentifierItems that HasErrorsVerbatim later
				// checks.
				_licenseOrder = new LicenseOrder(LicenseStatusH, true);
				_licenseOrder.CreateIdentifierItems();

				// One consents object is shared by the edit and summary bookmarks, so the
				// acceptances ticked while editing are the ones validated and written into the
				// order data.
				var orderConsents = new OrderConsentsVM(BridaZaConfig, BridaZaWindow.UserIdentity);
				orderConsents.LoadTermsURLFromServer();

				EditBookmark = new IdentifierOrderEditBookmarkVM(this, orderConsents);
				componentBookmark.AddBookmark(EditBookmark);

				SummaryBookmark = new IdentifierOrderSummaryBookmarkVM(this, orderConsents);
				componentBookmark.AddBookmark(SummaryBookmark);

				SendBookmark = new LicenseOrderSendBookmarkVM(this);
				componentBookmark.AddBookmark(SendBookmark);

				componentBookmark.CurrentBookmarkSelected = EditBookmark;
			}
			else
			{
				Title = "Podgląd wprowadzania licencji";

				// Both the order and its consents are rebuilt from the saved data; the summary is
				// refreshed at once because no edit-to-summary transition will do it.
				_licenseOrder = new LicenseOrder(LicenseStatusH, orderData);
				var orderConsents = new OrderConsentsVM(BridaZaConfig, BridaZaWindow.UserIdentity, orderData);
				orderConsents.LoadTermsURLFromServer();
				
				SummaryBookmark = new IdentifierOrderSummaryBookmarkVM(this, orderConsents);
				componentBookmark.AddBookmark(SummaryBookmark);
				SummaryBookmark.RefreshOrderItems();

				componentBookmark.CurrentBookmarkSelected = SummaryBookmark;
			}
		}

		#endregion

		protected override void DockWindow_OnClosing(object sender, DockWindowClosingArgs e)
		{
			// SendBookmark is null in preview mode, so closing then falls through to the base
			// handling; otherwise a non-null result from the send bookmark replaces the base
			// behaviour.
			var cancel = SendBookmark?.CheckPossibilityToClose();
			if (cancel != null)
				e.CancelConent = cancel;
			else
				base.DockWindow_OnClosing(sender, e);
		}

		protected override void BookmarkChanging(object sender, BookmarkChangingkEventArgs e)
		{
			base.BookmarkChanging(sender, e);
			// Preview windows have only the summary bookmark, so there is nothing to validate.
			if (IsHistoryPreview)
				return;

			if (e.NewChosenBookmark is IdentifierOrderSummaryBookmarkVM)
			{
				// The permission check applies only when the current principal is a KomPrincipal;
				// any other principal goes straight to validation.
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

				// Reached only after validation has passed, so the summary shows prepared
				// identifiers and sending becomes reachable only through a successful move to the
				// summary.
				this._licenseOrder.PrepareIdentifiersForSend();
				SummaryBookmark.RefreshOrderItems();
				SendBookmark.BookmarkIsActive = true;
			}
		}

		/// <remarks>Celowo takie durnostojki bez luźniejszej walidacji</remarks>
		private bool HasErrorsVerbatim()
		{
			// Checks run in a fixed order and stop at the first failure, each showing one message:
			// order validation, per-identifier checks, at least one identifier entered, then
			// required consents. The result of this first ValidateAcceptances(false) call is
			// ignored; only the later call with true decides.
			string error = _licenseOrder.ValidateErrors();
			EditBookmark.OrderConsentsVM.ValidateAcceptances(false);

			if (error != null)
			{
				MessageBox.Show(error, "Karta wypełniona nieprawidłowo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return true;
			}

			// Waits at most 4000 ms in total for the per-identifier checks, skipping null tasks.
			// The returned bool is ignored, so HasErrors is read even if some checks are still
			// running.
			Task.WaitAll(_licenseOrder.IdentifierItems.Select((IdentifierOrderItemVM x) => x.CheckingTask).Where((Task x) => x != null).ToArray(), 4000);
			if (_licenseOrder.IdentifierItems.Any((x) => x.HasErrors))
			{
				MessageBox.Show("Wpisz poprawne identyfikatory licencji.", "Karta wypełniona nieprawidłowo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return true;
			}
			else if (_licenseOrder.IdentifierItems.All((IdentifierOrderItemVM x) => string.IsNullOrEmpty(x.Identifier)))
			{
				// Reached when no item has errors but every identifier is null or empty, for
				// example three blank rows.
				MessageBox.Show("Wpisz posiadane identyfikatory licencji.", "Karta wypełniona nieprawidłowo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return true;
			}
			else if (!EditBookmark.OrderConsentsVM.ValidateAcceptances(true))
			{
				MessageBox.Show("Proszę zaznaczyć wymagane zgody.", "Karta wypełniona nieprawidłowo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return true;
			}
			// Consents are written into the order data only when every check has passed.
			EditBookmark.OrderConsentsVM.UpdateAgreements(Order.OrderData);
			return false;
		}

		/// <summary>
		/// Intended for the editing path, where both bookmarks exist; in preview mode EditBookmark
		/// is null.
		/// </summary>
		public void LockEditAndSummaryBookmark()
		{
			EditBookmark.BookmarkIsActive = false;
			SummaryBookmark.BookmarkIsActive = false;
		}

		public void CloseOrder()
		{
			CloseContent();
		}
	}
}
