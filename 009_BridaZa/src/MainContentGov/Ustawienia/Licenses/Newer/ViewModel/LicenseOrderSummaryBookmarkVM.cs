/*
 * Shows the summary step of a license order, exposing the controller's order and the consents view
 * model. Its displayed Content comes from a LicenseOrderSummaryDocument that is created on first
 * use and then reused. RefreshOrderItems forwards to that same document, and the style is fixed to
 * Preview.
 */
using System;

using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Document;
using Prism.Mvvm;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
	public class LicenseOrderSummaryBookmarkVM : BindableBase, IBookmark, IContent, IControl, IControlCommand
	{
		public LicenseOrder Order { get; }

		public OrderConsentsVM OrderConsentsVM { get; }

		/// <summary>
		/// The summary bookmark starts active, unlike the send bookmark.
		/// </summary>
		private bool _isActive = true;

		private LicenseOrderDockWindowController _controller;

		private LicenseOrderSummaryDocument _orderDocument;

		public LicenseOrderSummaryBookmarkVM(LicenseOrderDockWindowController controller, OrderConsentsVM orderConsentsVM)
		{
			_controller = controller;
			Order = _controller.Order;
			OrderConsentsVM = orderConsentsVM;
		}

		public void RefreshOrderItems()
		{
			OrderDocument.RefreshOrderItems();
		}

		/// <summary>
		/// The document is created lazily and only once per instance, so Content and
		/// RefreshOrderItems always work on the same document.
		/// </summary>
		private LicenseOrderSummaryDocument OrderDocument => _orderDocument ?? (_orderDocument = new LicenseOrderSummaryDocument(this));

		public string Title => "Podsumowanie";

		private string _description;

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (!string.Equals(_description, value, StringComparison.Ordinal))
				{
					SetProperty(ref _description, value, "Description");
				}
			}
		}

		public bool BookmarkIsActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				if (_isActive != value)
				{
					SetProperty(ref _isActive, value, "BookmarkIsActive");
				}
			}
		}

		/// <summary>
		/// Content reads Document from the lazily created summary document on every access.
		/// </summary>
		public IContentView Content => OrderDocument.Document;

		/// <summary>
		/// The style is always Preview, and assignments are ignored.
		/// </summary>
		StyleResourcesType IContent.CurrentStyleType
		{
			get
			{
				return StyleResourcesType.Preview;
			}
			set
			{
			}
		}
	}
}
