/*
 * Shows the database settings panel as settings content inside a dock window, with a
 * DatabaseOptionsVM built from the global config and the machine config file. Saving goes through
 * the dbOptions control. That control gets CanJoinAndSaveExecute as its gate, which refuses while
 * other dock windows are open, and AfterJoinAndSaveExecute as its follow-up, which restarts the
 * application.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Properties.Config;

namespace BridaZa.MainContentGov.Ustawienia.DatabaseSettings
{
	/// <summary>
	/// Interaction logic for DbOptionsDockWinContent.xaml
	/// </summary>
	public partial class DbOptionsDockWinContent : UserControl, IDockWindowContentSetting
	{
		#region Props

		readonly MainWindow _mainWindow;
		readonly UstawieniaDockWindow _mainContent;
		/// <summary>
		/// Reported through IDockWindowContentSetting.CanChange. It becomes false once a save has
		/// finished and the restart begins.
		/// </summary>
		private bool canChange = true;

		public DockWindow DockWindow { get; private set; }
		public DatabaseOptionsVM DatabaseOptionsVM { get; private set; }

		public IBridaZaConfig KKConfig { get; }

		public MenuBarModelView TopMenuBar => null;
		public MenuBarModelView BottomMenuBar => null;
		public string Title => "Ustawienia programu";
		public string ShortTitle => "Ustawienia";

		#endregion


		#region Constructors

		public DbOptionsDockWinContent(MainWindow mainWindow, UstawieniaDockWindow mainContent)
		{
			_mainWindow = mainWindow;
			_mainContent = mainContent;

			KKConfig = GlobalConfig.Current;
			this.DatabaseOptionsVM = new DatabaseOptionsVM(KKConfig.Paths, KKConfig.ConnectionConfig);
			this.DatabaseOptionsVM.LoadFromMachineConfig();

			// dbOptions exists only after InitializeComponent, so the delegates are attached
			// afterwards.
			InitializeComponent();

			this.dbOptions.CanJoinAndSaveFunc = this.CanJoinAndSaveExecute;
			this.dbOptions.AfterJoinAndSaveAction = this.AfterJoinAndSaveExecute;
		}

		#endregion


		public UIElement GetDockWindowContent(DockWindow parentOfContent)
		{
			// Stored here because IsOtherDockWindowOpened reads its ParentManager when saving.
			DockWindow = parentOfContent;
			return this;
		}

		#region IDockWindowContent (ponieważ nie jest DockWindowContent, nie może być nadrzędnym oknem) == IDockWindowContentSetting!

		bool IDockWindowContentSetting.CanChange => canChange;
		void IDockWindowContentSetting.BeforeChangeContent()
		{
		}
		IDockWindowContentSetting IDockWindowContentSetting.Parent => _mainContent;

		private void btCancel_Click(object sender, RoutedEventArgs e)
		{
			// Returns to the main settings content without saving the view model's values.
			_mainContent.ChangeContent(UstawieniaDockWindow.CONTENT.MAIN, null);
		}

		private bool CanJoinAndSaveExecute()
		{
			if (IsOtherDockWindowOpened(this.DockWindow))
			{
				MessageBox.Show("W celu zapisu zmian musisz zamknąć pozostałe okna wewnętrzne aplikacji."
					, "Konfiguracja", MessageBoxButton.OK, MessageBoxImage.Warning);
				return false;
			}
			return true;
		}

		public static bool IsOtherDockWindowOpened(DockWindow dockWindow)
		{
			// True when the manager's list holds any window besides the given one. A list holding
			// only this window gives false.
			return (from x in dockWindow.ParentManager.DockWindowList
					where x != dockWindow
					select x).Count() > 0;
		}

		private void AfterJoinAndSaveExecute()
		{
			// Blocks content changes while the restart runs. A new instance is started, the main
			// window closes without its backup check, and the application shuts down.
			canChange = false;
			MessageBox.Show("Program zostanie uruchomiony ponownie, aby dokończyć konfiguracje.", "Konfiguracja", MessageBoxButton.OK, MessageBoxImage.Information);
			App.RunBridaZaAnotherTime();
			this._mainWindow.closingWithoutCheckBackup = true;
			this._mainWindow.Close();
			Application.Current.Shutdown();
		}

		#endregion

		private void btSave_Click(object sender, RoutedEventArgs e)
		{
			this.dbOptions.JoinAndSaveExecute();
		}

		#region IDockWindowContent.CloseContent, .OwnerDockWindow

		public void CloseContent()
		{
		}

		public IDockWindowContent OwnerDockWindow => null;

		#endregion
	}
}
