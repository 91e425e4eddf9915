/*
 * Adds a refresh button to the top menu of a licences dock window and routes its command to the
 * controller's ConnectAndRefresh. Initialize does nothing. The button is created on the first
 * Refresh call and reused afterwards.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller
{
	public class LicensesDWModule : BindableBase, IDockWindowModule
	{
		#region Fields
		private DockWindowLicensesController controller;
		private IMenuBarItem menuBarItemRefresh;
		#endregion

		#region Commands

		private DelegateCommand _refreshCommand;
		/// <summary> Komenda odpowiedzialna za odświeżenie stanu licencji </summary>
		public DelegateCommand RefreshCommand
		{
			get => _refreshCommand;
			private set
			{
				if (Equals(_refreshCommand, value)) return;
				_refreshCommand = value;
				RaisePropertyChanged(nameof(RefreshCommand));
			}
		}
		#endregion

		#region Constructors
		public LicensesDWModule(DockWindowLicensesController controller)
		{
			this.controller = controller;
			RefreshCommand = new DelegateCommand(RefreshExecute);
		}
		#endregion

		#region Interface implementations

		public void Initialize()
		{
		}

		public void Refresh()
		{
			// Refresh may run many times: the button is built once, and the Contains check keeps
			// it from being added to the left menu twice.
			MenuBarModelView menuBarModel = controller.ComponentsManager.GetComponent<MenuBarModelView>(MenuBarModelView.TopMenu);
			if (menuBarItemRefresh == null)
				menuBarItemRefresh = new ButtonItem() { Image = "IconRefresh", Command = RefreshCommand, ToolTip = "Odśwież stan licencji (połącz i pobierz)", Text = "ODŚWIEŻ" };
			if (!menuBarModel.MenuItemsLeft.Contains(menuBarItemRefresh))
				menuBarModel.AddItem(menuBarItemRefresh, MenuPositionEnum.Left);
		}

		#endregion

		#region Command execure
		private void RefreshExecute()
		{
			// The refresh work is left entirely to the controller; this module keeps no licence
			// state of its own.
			controller.ConnectAndRefresh();
		}
		#endregion
	}
}
