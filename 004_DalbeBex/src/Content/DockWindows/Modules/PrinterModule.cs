/*
 * A dock window module that adds a print button to the top menu bar and, when pressed, swaps the
 * dock window's content for a print preview of the current document. The button's command is
 * enabled only while the current view model wraps a printable KDocument. It is re-evaluated on
 * Refresh and whenever the active control reports data changes. Before swapping, the module keeps
 * the previous content and restores it when the preview signals that its dialog has ended.
 * Initialize registers a data template pairing PrinterViewModel with PrintPreviewDockWindow in the
 * controller's selector.
 */
using System;
using System.Linq;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.Events;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.Content.Documents;
using DalbeBex.Content.Printer;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Resources.Lang.TextDict;

namespace DalbeBex.Content.DockWindows.Modules
{
	public class PrinterModule : BindableBase, IDockWindowModule, IDockWindowModuleContentChanged
	{
		private readonly StyleResources styleDefinition;
		/// <summary>
		/// The dock window content shown before the preview, put back when the preview ends.
		/// </summary>
		private IDockWindowContent previewContent;
        private readonly IDockWindowController controller;
        private readonly IPrintPreviewConfigLoadSave _ppConfigLoadSave;
        /// <summary>
        /// The view model of the printed document, given to each preview page as its data context.
        /// </summary>
        private object DataContextPages;

		public DelegateCommand ShowPrintPageCommand { get; }

		public PrinterModule(IDockWindowController controller, StyleResources styleDefinition, IPrintPreviewConfigLoadSave ppConfigLoadSave)
		{
			this.controller = controller;
			this.styleDefinition = styleDefinition;
			_ppConfigLoadSave = ppConfigLoadSave;
			ShowPrintPageCommand = new DelegateCommand(ShowPrintPageExecute, CanShowPrintPage);
		}

		public void Initialize()
		{
			this.controller.DataTemplateSelector.AddDataTemplate(typeof(PrinterViewModel)
				, typeof(PrintPreviewDockWindow));
		}

		/// <summary>
		/// Returns early, without re-evaluating the command, when no top menu is registered.
		/// Controllers of any other type skip the menu work and only re-evaluate the command.
		/// </summary>
		public void Refresh()
		{
            if (controller is DockWindowController dockWindowController)
			{
				if (!dockWindowController.ComponentsManager.HasComponent(MenuBarModelView.TopMenu))
				{
					return;
				}

				var menuTop = dockWindowController.ComponentsManager.GetComponent<MenuBarModelView>(MenuBarModelView.TopMenu);
				// The button is created once and then reused, so repeated refreshes do not build
				// new buttons. The Contains check keeps it from being added to the left list
				// twice.
				if (menuBarItem == null)
				{
					menuBarItem = new ButtonItem
					{
						Image = "IconPrint",
						Command = ShowPrintPageCommand,
						ToolTip = LanguageDict.GetText("txt.DalbeBex.Control.ToolBar.ButtonPrint.ToolTip"),
						Text = LanguageDict.GetText("txt.DalbeBex.Control.ToolBar.ButtonPrint"),
                    };
                }
				if (!menuTop.MenuItemsLeft.Contains(menuBarItem))
				{
					menuTop.AddItem(menuBarItem, MenuPositionEnum.Left);
                }
			}
			ShowPrintPageCommand.RaiseCanExecuteChanged();

        }

        IMenuBarItem menuBarItem;
        private void ShowPrintPageExecute()
		{
			// Leaves without doing anything when there is no dock window or the current view model
			// does not hold a KDocument.
			var dw = controller.DockWindow;
            if (dw == null)
            {
                return;
            }
			var iContent = controller.CurrentViewModel as IContent;
			if (iContent == null || !(iContent.Content is KDocument document))
			{
				return;
			}

			// Only this one document's print preparation goes into the multi-page collection shown
			// by the preview.
			var multiPagesCopy = new KMultiPagesCopy();
			multiPagesCopy.Add(document.PrepareForPrint());
			// Saved before the swap at the end of the method, so the end-of-preview handler can
			// put it back.
			previewContent = dw.Content;
			var printViewModel = new PrintPreviewDockWindow(multiPagesCopy, this.styleDefinition, _ppConfigLoadSave, null);
			printViewModel.PrintViewModel.CollectionChanged += PrintViewModel_CollectionChanged;
			printViewModel.PrintViewModel.EndPrintViewDialogEvent += PrintViewModel_EndPrintViewDialogEvent;
			DataContextPages = iContent;
			dw.Content = printViewModel;
		}

		/// <summary>
		/// Runs when the preview's pages change, and acts only while the dock window still shows
		/// the preview. Each page's content then gets the stored view model as its data context, so
		/// page bindings resolve against it.
		/// </summary>
		private void PrintViewModel_CollectionChanged(object sender)
		{
			if (controller.DockWindow.Content is PrintPreviewDockWindow printModel)
			{
				foreach (var page in printModel.PrintViewModel.DocumentPagesCollection)
				{
                    page.Content.DataContext = DataContextPages;
                }
			}
		}

        /// <summary>
        /// A null controller yields false through the null-conditional. Otherwise all three
        /// conditions must hold, ending with the document's own CanPrint flag.
        /// </summary>
        private bool CanShowPrintPage()
		{
			return controller?.CurrentViewModel is IContent content
			       && content.Content is KDocument document
			       && document.CanPrint;
		}

		/// <summary>
		/// Restores the saved content. If no dock window exists at that moment, nothing is
		/// restored.
		/// </summary>
		private void PrintViewModel_EndPrintViewDialogEvent(object sender, EndPrintViewDialogEventArgs e)
		{
			var dw = this.controller.DockWindow;
			if (dw != null)
			{
				dw.Content = this.previewContent;
			}
		}

        /// <summary>
        /// Moves the data-change subscription from the old control to the new one, so only the
        /// active control re-evaluates the print command. A control that does not implement
        /// IControlDataLoadSave is skipped on either side.
        /// </summary>
        void IDockWindowModuleContentChanged.OnContentChanged(IControl oldControl, IControl newControl)
		{
			if (oldControl is IControlDataLoadSave oldIControlLoadSave)
			{
				oldIControlLoadSave.DataChangesChanged -= this.dataChangesChanged;
			}
			if (newControl is IControlDataLoadSave newIControlLoadSave)
			{
				newIControlLoadSave.DataChangesChanged += dataChangesChanged;
			}
		}

		private void dataChangesChanged(object sender)
		{
			this.ShowPrintPageCommand.RaiseCanExecuteChanged();
		}
	}
}
