/*
 * A settings page showing license status and order history in two data grids, each bound to a view
 * model over a newly created model; both models reload whenever the page's Loaded event fires. Its
 * interface members are implemented explicitly, so they are reachable only through
 * IDockWindowContent or IDockWindowContentSetting. The order button opens a new dock window with
 * an order creator that shares the same order-history model.
 */
using System.Windows;
using System.Windows.Controls;
using BridaZa.MainContentGov.Ustawienia;
using BridaZa.ElementySystemu.License;
using BridaZa.ElementySystemu.License.Status;
namespace BridaZa.MainContentGov.Ustawienia
{
    public partial class LicensesWindow : UserControl, IDockWindowContentSetting
    {
        MainWindow _mainWindow;
        UstawieniaDockWindow _mainContent;
        DockWindow _parentDockWindow;
        LicenseStatusVM _licenseStatusVM;
        OrdersHistoryVM _ordersHistoryVM;


        public LicensesWindow(MainWindow mainWindow, UstawieniaDockWindow mainContent)
        {
            this._mainWindow = mainWindow;
            this._mainContent = mainContent;
            InitializeComponent();
            // Created after InitializeComponent because the data grids must already exist to
            // receive their DataContext.
            _licenseStatusVM = new LicenseStatusVM(new LicenseStatus());
            _ordersHistoryVM = new OrdersHistoryVM(new OrdersHistory());
            dgLicensesList.DataContext = _licenseStatusVM;
            dgOrdersHistoryList.DataContext = _ordersHistoryVM;
        }

        #region -- IDockWindowContentSetting --

        bool IDockWindowContentSetting.CanChange
        {
            // Reports false to the settings host through IDockWindowContentSetting.
            get { return false; }
        }

        #endregion

        #region -- IDockWindowContent Members --
        IDockWindowContent IDockWindowContent.OwnerDockWindow
        {
            get { return null; }
        }

        FrameworkElement IDockWindowContent.GetDockWindowMenu()
        {
            return null;
        }

        FrameworkElement IDockWindowContent.GetDockWindowBottomMenu()
        {
            return null;
        }

        void IDockWindowContentSetting.BeforeChangeContent()
        {
        }

        void IDockWindowContent.CloseContent()
        {
        }

        UIElement IDockWindowContent.GetDockWindowContent(DockWindow parentOfContent)
        {
            this._parentDockWindow = parentOfContent;
            return this;
        }


        #endregion

        /// <summary>
        /// The new window must be added to the manager, which gives it a tab and a manager link,
        /// before it can be shown and activated. Passing _ordersHistoryVM.Model makes the creator
        /// work on the same order-history object this page shows.
        /// </summary>
        public void btZam_Click(object sender, RoutedEventArgs e)
        {
            //Open a dock window that holds the license order creator as its content
            DockWindow newWindow = new DockWindow(new DWLicenseKreatorZamowienia(_mainWindow, _ordersHistoryVM.Model), "Zamów licencję...");
            _mainWindow.DockWindowManager.AddDockWindow(newWindow);
            _mainWindow.DockWindowManager.ShowAndActivateDockWindow(newWindow);
        }

        public void btLoadLicense_Click(object sender, RoutedEventArgs e)
        {
            LicenseStatus ls = new LicenseStatus();
        }

        /// <summary>
        /// Runs on every Loaded, so re-showing the page refreshes license state and orders.
        /// </summary>
        private void LicensesWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _licenseStatusVM.Model.UpdateLicenseState();
            _ordersHistoryVM.Model.LoadOrders();
        }
    }
}
