/*
 * A dock window module that adds a save button to the top menu bar and enables it only while there
 * are unsaved changes. Change notifications from the controller and from the active control both
 * lead to re-evaluating the command. A finished save re-evaluates it too.
 */
using System;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.Resources.Lang.TextDict;

namespace DalbeBex.Content.DockWindows.Modules
{
    public class SaveModule : BindableBase, IDockWindowModule, IDockWindowModuleContentChanged
	{
		private IDockWindowController controller;

		/// <summary>
		/// Set once in the constructor. The equality check keeps a repeated assignment silent.
		/// </summary>
		public DelegateCommand SaveCommand
        {
            get { return _saveCommand; }
            private set
            {
                if (Equals(_saveCommand, value))
                {
                    return;
                }

                _saveCommand = value;
                this.RaisePropertyChanged(nameof(SaveCommand));
            }
        }

        public SaveModule(IDockWindowController controller)
		{
			this.controller = controller;
			
			this.SaveCommand = new DelegateCommand(this.SaveExecute, this.CanSavePage);
		}

		public void Initialize()
		{
			// A controller that keeps the data itself tells its changes as its view models do.
			if (this.controller is IControlDataLoadSave dataLoadSave)
			{
				dataLoadSave.DataChangesChanged += this.DataChangesChanged;
			}
		}

		/// <summary>
		/// Returns before re-evaluating the command when no top menu is registered. The button is
		/// built once and added to the left list only if it is not already there.
		/// </summary>
		public void Refresh()
		{
			if (this.controller is DockWindowController dockWindowController)
			{
				if (!dockWindowController.ComponentsManager.HasComponent(MenuBarModelView.TopMenu))
				{
					return;
				}

				var menuTop = dockWindowController.ComponentsManager.GetComponent<MenuBarModelView>(MenuBarModelView.TopMenu);
				if (menuBarItem == null)
				{
					menuBarItem = new ButtonItem
					{
						Image = "IconSave",
						Command = this.SaveCommand,
						ToolTip = LanguageDict.GetText("txt.DalbeBex.Control.ToolBar.ButtonSave.ToolTip"),
						Text = LanguageDict.GetText("txt.DalbeBex.Control.ToolBar.ButtonSave")
					};
				}
				if (!menuTop.MenuItemsLeft.Contains(menuBarItem))
				{
					menuTop.AddItem(menuBarItem, MenuPositionEnum.Left);
				}
			}
			this.SaveCommand.RaiseCanExecuteChanged();
		}

		IMenuBarItem menuBarItem;
		private DelegateCommand _saveCommand;

		/// <summary>
		/// Re-evaluation waits for SaveData to finish, so the button reflects the state after the
		/// save.
		/// </summary>
		private async void SaveExecute()
		{
			await this.controller.SaveData();
			this.SaveCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// The controller's own data counts only when CheckDataToSave and HasDataChanges both hold;
		/// otherwise the current view model's HasDataChanges decides. For example, a controller
		/// with no changes and a view model with changes gives true.
		/// </summary>
		private bool CanSavePage()
		{
			if (this.controller is IControlDataLoadSave cc && cc.CheckDataToSave() && cc.HasDataChanges)
			{
				return true;
			}

			if (this.controller.CurrentViewModel is IControlDataLoadSave current && current.HasDataChanges)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Moves the change subscription from the old control to the new one, so only the active
		/// control can trigger re-evaluation alongside the controller itself.
		/// </summary>
		void IDockWindowModuleContentChanged.OnContentChanged(IControl oldControl, IControl newControl)
		{
			if (oldControl is IControlDataLoadSave oldIControlLoadSave)
			{
				oldIControlLoadSave.DataChangesChanged -= this.DataChangesChanged;
			}
			if (newControl is IControlDataLoadSave newIControlLoadSave)
			{
				newIControlLoadSave.DataChangesChanged += this.DataChangesChanged;
			}
		}

		private void DataChangesChanged(object sender)
		{
			this.SaveCommand.RaiseCanExecuteChanged();
		}
	}
}
