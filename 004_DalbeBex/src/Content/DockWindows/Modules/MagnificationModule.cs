/*
 * Provides page navigation and zoom controls that appear in the top menu bar's centre section only
 * while the current view model shows a KDocument. Refresh adds or removes the item, then plugs in
 * that document or null. The PluggedKDocument setter moves a weak event subscription to the new
 * document and re-raises every derived property and command state. When the document reports
 * parameter changes, the same notifications fire again. With no document plugged, the properties
 * fall back to page 1, zoom 1.0 and a placeholder page string.
 */
using System.Collections.Generic;
using System.Windows;
using DalbeBex.Content.Documents;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using Prism.Commands;
using Prism.Mvvm;

namespace DalbeBex.Content.DockWindows.Modules
{
	public class MagnificationModule : BindableBase,
		IDockWindowModule
		, IMenuBarItem
	{
		private IDockWindowController controller;
		private KDocument pluggedKDocument;

		public IEnumerable<string> ZoomScaleItems { get; }


		public DelegateCommand PageZoomOutCommand { get; }
		public DelegateCommand PageZoomInCommand { get; }
		public DelegateCommand PageUpCommand { get; }
		public DelegateCommand PageDownCommand { get; }

		/// <summary>
		/// Any slicer mode other than Continuous counts as a paged view.
		/// </summary>
		public bool IsPagesView => pluggedKDocument is null ? true : (pluggedKDocument.PagesSlicerMode != Documents.KDocumentMan.SlicerMode.Continuous);

		public string CurrentPageString
		{
			// In paged mode this shows, for example, "3 / 10". Continuous mode has no page
			// numbering to show.
			get => pluggedKDocument is null || pluggedKDocument.PagesSlicerMode == Documents.KDocumentMan.SlicerMode.Continuous  ? "/ / /" : $"{pluggedKDocument.CurrentPageNumber} / {pluggedKDocument.PagesCount}";
			set
			{
				if (string.Equals(CurrentPageString, value, System.StringComparison.Ordinal))
					return;
				// Only a plain integer navigates. Input such as "3 / 10" fails to parse, but the
				// notification below still fires, so the binding rereads the document's real
				// string.
				if (int.TryParse(value, out int newPage))
				{
					pluggedKDocument?.GotoPage(newPage);
				}
				OnPropertyChanged(nameof(CurrentPageString));
			}
		}

		public int CurrentPage
		{
			get => pluggedKDocument is null ? 1 : pluggedKDocument.CurrentPageNumber;
			set
			{
				// The comparison is against the document's live page number, not a stored field.
				if (CurrentPage == value)
					return;
				pluggedKDocument?.GotoPage(value);
				OnPropertyChanged(nameof(CurrentPage));
			}
		}



		public double CurrentZoom
		{
			get => pluggedKDocument is null ? 1.0 : pluggedKDocument.CurrentViewBoxScale;
			set
			{
				if  (CurrentZoom == value)
					return;
				pluggedKDocument?.ChangeViewScale((double)value);
				OnPropertyChanged(nameof(CurrentZoom));
			}
		}

		public KDocument PluggedKDocument
		{
			get => pluggedKDocument;
			set
			{
				// Reassigning the same document does nothing, so no duplicate subscription is
				// made.
				if (!ReferenceEquals(pluggedKDocument, value))
				{
					if (pluggedKDocument is not null)
					{
						// The weak subscription keeps the document from holding this module alive.
						// It is removed before the field changes so the old document stops
						// notifying.
						WeakEventManager<KDocument, DocumentParamsChangedEventArgs>.RemoveHandler(pluggedKDocument, nameof(KDocument.OnDocumentParamsChanged), KDocument_OnDocumentParamsChanged);
					}
					pluggedKDocument = value;
					// These are raised after the assignment, so the getters already read the new
					// document.
					OnPropertyChanged(nameof(IsPagesView));
					OnPropertyChanged(nameof(CurrentPageString));
					OnPropertyChanged(nameof(CurrentPage));
					OnPropertyChanged(nameof(CurrentZoom));
					PageUpCommand.RaiseCanExecuteChanged();
					PageDownCommand.RaiseCanExecuteChanged();
					PageZoomInCommand.RaiseCanExecuteChanged();
					PageZoomOutCommand.RaiseCanExecuteChanged();

					if (pluggedKDocument is not null)
					{
						WeakEventManager<KDocument, DocumentParamsChangedEventArgs>.AddHandler(pluggedKDocument, nameof(KDocument.OnDocumentParamsChanged), KDocument_OnDocumentParamsChanged);
					}
					// The caller's member name makes this notify PluggedKDocument.
					this.RaisePropertyChanged();
				}
			}
		}

		public MagnificationModule(IDockWindowController controller)
		{
			this.controller = controller;
			ZoomScaleItems = KDocument.DEFAULT_VIEW_SCALE_ITEMS; 
			PageZoomInCommand = new DelegateCommand(ZoomInExecute, CanZoomIn);
			PageZoomOutCommand = new DelegateCommand(ZoomOutExecute, CanZoomOut);
			PageUpCommand = new DelegateCommand(PageUpExecute, CanPageUpExecute);
			PageDownCommand = new DelegateCommand(PageDownExecute, CanPageDownExecute);
		}

		public void Initialize()
		{
		}

		public void Refresh()
		{
			if (controller is DockWindowController dwc)
			{
				if (dwc.ComponentsManager.HasComponent(MenuBarModelView.TopMenu) == false)
					return; //otwarcie okna np. design, menadżer nie ma menut.
				var menuBar = dwc.ComponentsManager.GetComponent<MenuBarModelView>(MenuBarModelView.TopMenu);
				// Checking membership first prevents adding the item twice.
				var isExist = menuBar.MenuItemsCenter.Contains(this);
				if (dwc.CurrentViewModel is IContent ic && ic.Content is KDocument kdoc)
				{
					if (isExist == false)
						menuBar.AddItem(this, MenuPositionEnum.Center);
				}
				else
				{
					if(isExist == true)
						menuBar.RemoveItem(this);
				}
			}
			// This is not reached when the top menu is missing, because of the early return above.
			// A non-DockWindowController still gets its document plugged.
			PlugUnPlugKDocumentEvents();
		}

		private void PlugUnPlugKDocumentEvents()
		{
			if (controller.CurrentViewModel is IContent ic )
			{
				if (ic.Content is KDocument doc)
				{
					PluggedKDocument = doc;
					return;
				}
			}
			PluggedKDocument = null;
		}

		private void KDocument_OnDocumentParamsChanged(object sender, DocumentParamsChangedEventArgs e)
		{
			RaisePropertyChanged(nameof(CurrentZoom));
			RaisePropertyChanged(nameof(CurrentPage));
			RaisePropertyChanged(nameof(CurrentPageString));
			RaisePropertyChanged(nameof(IsPagesView));
			PageUpCommand.RaiseCanExecuteChanged();
			PageDownCommand.RaiseCanExecuteChanged();
			PageZoomInCommand.RaiseCanExecuteChanged();
			PageZoomOutCommand.RaiseCanExecuteChanged();
		}

		private bool CanPageUpExecute()
		{
			if (pluggedKDocument is null)
				return false;
			// Paging up is disabled on page 1.
			return pluggedKDocument.CurrentPageNumber > 1;
		}
		private bool CanPageDownExecute()
		{
			if (pluggedKDocument is null)
				return false;
			// For example, on page 10 of 10 paging down is disabled.
			return pluggedKDocument.CurrentPageNumber < pluggedKDocument.PagesCount;
		}

		private bool CanZoomIn()
		{
			// Zoom is bounded between 0.2 and 20. With no document, CurrentZoom reads 1.0, so both
			// commands stay enabled but their null-conditional calls do nothing.
			return CurrentZoom<20;
		}
		private bool CanZoomOut()
		{
			return CurrentZoom > 0.2;
		}


		private void PageUpExecute()
		{
			// There is no null guard here. This relies on CanPageUpExecute returning false when no
			// document is plugged.
			pluggedKDocument.GotoPage(pluggedKDocument.CurrentPageNumber - 1);
		}

		private void PageDownExecute()
		{
			pluggedKDocument.GotoPage(pluggedKDocument.CurrentPageNumber + 1);
		}

		private void ZoomInExecute()
		{
			pluggedKDocument?.ViewScaleUp();
		}

		private void ZoomOutExecute()
		{
			pluggedKDocument?.ViewScaleDown();
		}
	}
}
