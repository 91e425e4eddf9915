/*
 * Hosts the license management screen inside a docking window: license status, a sorted license
 * list and the order history. Most actions go to an OldLicenseWindowMethods helper, which is built
 * with this control. The constructor takes the LicenseStatus from the session identity and wraps
 * it in two view models. It then sets up a live-sorted view over a private list, hides management
 * controls when the user lacks permission, and requests a first status update. When the status
 * view model reports new LicenseItems, the private list is refilled and the view refreshed. A
 * converter at the end decides which order-history buttons are visible.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.License;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.ElementySystemu.Session;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Extra;
using BridaZa.Stuff.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace BridaZa.MainContentGov.Ustawienia.Licenses
{
    public partial class LicensesWindow : UserControl, IDockWindowContentSetting, INotifyPropertyChanged, INoticesPanel
    {
        /// <summary>
        /// Kept for opening new dock windows and for building the helper and the certificate
        /// printer.
        /// </summary>
        private MainWindow _mainWindow;

        /// <summary>
        /// Null until the docking framework calls GetDockWindowContent. The order and load button
        /// handlers read DockWindow.ParentManager, so they rely on that call having happened first.
        /// </summary>
        private DockWindow _dockWindow = null;
        public DockWindow DockWindow
        {
            get { return _dockWindow; }
            private set
            {
                // Skips the PropertyChanged notification when the same window is assigned again.
                if (object.Equals(_dockWindow, value))
                {
                    return;
                }

                _dockWindow = value;
                OnPropertyChanged("DockWindow");
            }
        }

        private UstawieniaDockWindow _mainContent;

        private LicenseStatusVM _licenseStatusVM;
        private OrdersHistoryVM _ordersHistoryVM;

        private CollectionViewSource _licenceItems = null;
        /// <summary>
        /// View source the XAML binds to. Its Source is LicenceItemsList, so refilling that list
        /// and calling View.Refresh is how the grid gets new rows.
        /// </summary>
        public CollectionViewSource LicenceItems
        {
            get { return _licenceItems; }
            private set
            {
                if (object.Equals(_licenceItems, value))
                    return;

                _licenceItems = value;
                OnPropertyChanged("LicenceItems");
            }
        }

        /// <summary>
        /// Backing list for LicenceItems. It is mutated in place rather than replaced, so the view
        /// source keeps pointing at the same instance.
        /// </summary>
        private List<LicenseVMItem> LicenceItemsList;

        public event PropertyChangedEventHandler PropertyChanged;

        private readonly MenuBarModelView bottomMenuBar = new MenuBarModelView();

        private OldLicenseWindowMethods _oldMethods;

        public MenuBarModelView TopMenuBar
        {
            // This content supplies no top menu bar.
            get { return null; }
        }

        public MenuBarModelView BottomMenuBar
        {
            get { return bottomMenuBar; }
        }

        /// <summary>
        /// Returns the settings content that created this control, as the parent in the settings
        /// navigation.
        /// </summary>
        IDockWindowContentSetting IDockWindowContentSetting.Parent
        {
            get { return _mainContent; }
        }

        public string Title
        {
            get { return "Zarządzanie licencjami"; }
        }

        public string ShortTitle
        {
            get { return "Licencje"; }
        }

        public LicensesWindow(MainWindow mainWindow, UstawieniaDockWindow mainContent)
        {
            _mainWindow = mainWindow;
            _mainContent = mainContent;

            // The status is reached through a chain of casts. If the session or identity is of
            // another type, an InvalidCastException ends construction here.
            LicenseStatus licS = (LicenseStatus)((KomIdentity)((Session)mainWindow.Session).UserAuthenticationViewModel.UserPrincipal.Identity).LicenseStatusH;
            _licenseStatusVM = new LicenseStatusVM(licS);
            // Notices raised by the status view model are appended to the helper's Notices.
            _licenseStatusVM.OnProcessNotice += _licenseStatusVM_OnProcessNotice;
            _ordersHistoryVM = new OrdersHistoryVM(licS.OrdersHistoryM);
            
            _oldMethods = new OldLicenseWindowMethods(mainWindow, licS, this);

            // Named elements such as borderButtonsBar and txtInfoPermisions exist only after
            // InitializeComponent, so everything that touches them follows this call.
            InitializeComponent();

            // Subscribed before UpdateLicenseStatus runs below, so a LicenseItems change caused by
            // the first update already reaches the list.
            _licenseStatusVM.PropertyChanged += _licenseStatusVM_PropertyChanged;

            // Live sorting on Active lets rows reorder when an item's Active value changes,
            // without rebuilding the list.
            LicenceItems = new CollectionViewSource { IsLiveSortingRequested = true };
            LicenceItems.LiveSortingProperties.Add("Active");
            LicenceItems.SortDescriptions.Add(new SortDescription("Active", ListSortDirection.Ascending));

            // Starts empty; rows appear only after the status view model raises a LicenseItems
            // change.
            LicenceItems.Source = LicenceItemsList = new List<LicenseVMItem>();
            
            borderButtonsBar.DataContext = _licenseStatusVM;
            dgOrdersHistoryList.DataContext = _ordersHistoryVM;
            
            // With permission, only the info text is hidden. Without it, whole sections are
            // removed.
            if (_oldMethods.DoesUserHasPermisionForManage())
            {
                txtInfoPermisions.Visibility = Visibility.Collapsed;
            }
            else
            {
                _hideControlsWhenPermisionsDenied();
            }

            // Forces a webservice call each time the screen is created.
            UpdateLicenseStatus(true);

            bottomMenuBar.AddItem(new ButtonItem { Command = mainContent.BtBackMenu, Text = "WRÓĆ" }, MenuPositionEnum.Left);

            // Newest orders first.
            dgOrdersHistoryList.Items.SortDescriptions.Add(new SortDescription("OrderDate", ListSortDirection.Descending));
        }

        /// <summary>
        /// Removes the order history, the button bar and the notices area from the visual tree
        /// instead of only hiding them. Also zeroes the width of colDruga and disables the
        /// remaining button stack.
        /// </summary>
        private void _hideControlsWhenPermisionsDenied()
        {
            txtInfoPermisions.Visibility = Visibility.Visible;
            colDruga.Width = new GridLength(0);
            stackButtonsBar.IsEnabled = false;

            DalbeBex.Common.WPFCommonFunctions.RemoveFromParent(gridOrderHistory);
            DalbeBex.Common.WPFCommonFunctions.RemoveFromParent(borderButtonsBar);
            DalbeBex.Common.WPFCommonFunctions.RemoveFromParent(gridNotices);

            columnLicensesListActions.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Replaces the whole list rather than merging, so duplicates or removed items follow the
        /// view model exactly.
        /// </summary>
        private void _licenseStatusVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "LicenseItems")
            {
                LicenceItemsList.Clear();
                LicenceItemsList.AddRange(_licenseStatusVM.LicenseItems);
                LicenceItems.View.Refresh();
            }
        }

        private void _licenseStatusVM_OnProcessNotice(object sender, ProcessNoticeEventArgs e)
        {
            _oldMethods.Notices.AppendLine(e.Notice);
        }

        void INoticesPanel.Clear()
        {
            tbNotices.Clear();
        }

        void INoticesPanel.Append(string text)
        {
            tbNotices.AppendText(text);
        }

        /// <summary>
        /// Null or empty text is ignored, so no blank lines are added. Otherwise the box scrolls to
        /// show the newest line.
        /// </summary>
        void INoticesPanel.AppendLine(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                tbNotices.AppendText(text + Environment.NewLine);
                tbNotices.ScrollToEnd();
            }
        }

        #region Implementacja IDockWindowContent
        /// <summary>
        /// Reports to the settings host that this content cannot be changed.
        /// </summary>
        bool IDockWindowContentSetting.CanChange
        {
            get { return false; }
        }

        IDockWindowContent IDockWindowContent.OwnerDockWindow
        {
            get
            {
                return null;
            }
        }

        void IDockWindowContentSetting.BeforeChangeContent()
        {

        }

        void IDockWindowContent.CloseContent()
        {

        }

        /// <summary>
        /// The host passes its dock window here. Storing it is what makes DockWindow available to
        /// the button handlers.
        /// </summary>
        UIElement IDockWindowContent.GetDockWindowContent(DockWindow parentOfContent)
        {
            DockWindow = parentOfContent;
            return this;
        }
        #endregion

        #region Zdarzenia interfejsu
        /// <summary>
        /// If a window named ZamowLicencje is already open, it is brought forward instead of
        /// creating a second one. A broken DB identifier blocks creating a new one with error
        /// detail 1. The lookup uses the parent manager, while the new window is added through the
        /// main window's manager.
        /// </summary>
        public void BtZam_Click(object sender, RoutedEventArgs e)
        {
            DockWindow foundWindow = DockWindow.ParentManager.DockWindowList.FirstOrDefault(w => w.Name == "ZamowLicencje");

            if (foundWindow != null)
            {
                DockWindow.ParentManager.ShowAndActivateDockWindow(foundWindow);
                return;
            }

            if (_licenseStatusVM.Model.IsDBIdentifierBroken)
            {
                KExceptionBox.Show(new KException(ErrorCodes.AnotherLicenseKeyExists, 1));
                return;
            }

            var newDW = new DockWindow(new DWLicenseKreatorZamowienia(_mainWindow), "Zamów licencje...", "ZamowLicencje");
            _mainWindow.DockWindowManager.AddDockWindow(newDW);
            _mainWindow.DockWindowManager.ShowAndActivateDockWindow(newDW);
        }

        /// <summary>
        /// Same pattern as the order button, for the window named WprowadzLicencje, with error
        /// detail 2 when the DB identifier is broken.
        /// </summary>
        public void BtLoadLicense_Click(object sender, RoutedEventArgs e)
        {
            DockWindow foundWindow = DockWindow.ParentManager.DockWindowList.FirstOrDefault(w => w.Name == "WprowadzLicencje");

            if (foundWindow != null)
            {
                DockWindow.ParentManager.ShowAndActivateDockWindow(foundWindow);
                return;
            }

            if (_licenseStatusVM.Model.IsDBIdentifierBroken)
            {
                KExceptionBox.Show(new KException(ErrorCodes.AnotherLicenseKeyExists, 2));
                return;
            }

            var newDW = new DockWindow(new DWLicenseIdentitiesOrder(_mainWindow), "Wprowadź licencje", "WprowadzLicencje");
            _mainWindow.DockWindowManager.AddDockWindow(newDW);
            _mainWindow.DockWindowManager.ShowAndActivateDockWindow(newDW);
        }

        private void DockWindow_OnClosing(object sender, CancelEventArgs e)
        {
        }

        private void LicensesWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // With exactly one history item, the grid's DataContext is set to null and back, which
            // makes it rebind to the same view model.
            if (_ordersHistoryVM.HistoryItems.Count == 1)
            {
                object oldDataContext = dgOrdersHistoryList.DataContext;

                dgOrdersHistoryList.DataContext = null;
                dgOrdersHistoryList.DataContext = oldDataContext;
            }
        }

        /// <summary>
        /// Notices are cleared before any checks, so even a rejected drop empties the panel. A
        /// broken DB identifier stops the drop with error detail 4. Anything other than exactly one
        /// file shows a warning. A null file list is ignored without a message.
        /// </summary>
        private void LicensesWindow_Drop(object sender, DragEventArgs e)
        {
            _oldMethods.Notices.Clear();
            if (_licenseStatusVM.Model.IsDBIdentifierBroken)
            {
                KExceptionBox.Show(new KException(ErrorCodes.AnotherLicenseKeyExists, 4));
                return;
            }

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] droplist = (string[])e.Data.GetData(DataFormats.FileDrop);

                if (droplist != null)
                {
                    if (droplist.Length != 1)
                    {
                        MessageBox.Show("Przenieś tylko jeden plik.", "Wczytywanie pliku licencji",
                            MessageBoxButton.OK, MessageBoxImage.Warning);

                        return;
                    }

                    _licenseStatusVM.Model.LoadLicensesFromFile(_mainWindow, droplist[0]);
                }
            }
        }

        private void LicensesList_ButtonDetails_Click(object sender, RoutedEventArgs e)
        {
            // Each row's button has that row's LicenseVMItem as DataContext; the cast fails if the
            // template binds something else.
            LicenseVMItem foundLicense = (LicenseVMItem) ((Button) sender).DataContext;

            _oldMethods.ShowLicenseDetails(foundLicense);
        }
        #endregion


        #region Zdarzenia lokalne
        public void BtLoadLicenseFromFile_Click(object sender, RoutedEventArgs e)
        {
            _oldMethods.LoadLicenseFromFile();
        }

        private void BtCallWebservice_Click(object sender, RoutedEventArgs e)
        {
            _oldMethods.ConnectAndRefresh();
        }

        /// <summary>
        /// removeLicensesBefore defaults to false, so the constructor's call refreshes without
        /// clearing licenses first.
        /// </summary>
        private void UpdateLicenseStatus(bool forceCallWebservice, bool removeLicensesBefore = false)
        {
            _oldMethods.UpdateLicenseStatus(forceCallWebservice, removeLicensesBefore);
        }

        private void OrdersHistory_ButtonSend_Click(object sender, RoutedEventArgs e)
        {
            // A button with no DataContext does nothing. Otherwise the order data of the row's
            // history item is sent.
            HistoryVMItem clickedItem = (HistoryVMItem)((Button)sender).DataContext;

            if (clickedItem == null)
                return;

            _oldMethods.SendUnsendedOrder(clickedItem.OrderRef.OrderData);
        }

        /// <summary>
        /// TaskEnd triggers a forced status refresh. ImportantMessage shows the message as a
        /// warning box. Other notifications are ignored.
        /// </summary>
        private void _sendOrder_OnJobNotify(object sender, LicenseJobCallback.JobEventArg e)
        {
            switch (e.JobNotified)
            {
                case LicenseStatusJobNotify.TaskEnd:
                    UpdateLicenseStatus(true);
                    break;
                case LicenseStatusJobNotify.ImportantMessage:
                    MessageBox.Show(e.Message, "Uwaga",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
            }
        }

        /// <summary>
        /// Like the send button, but saves the unsent order through the helper.
        /// </summary>
        private void OrdersHistory_ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            HistoryVMItem clickedItem = (HistoryVMItem)((Button)sender).DataContext;

            if (clickedItem == null)
                return;

            _oldMethods.SaveUnsendedOrder(clickedItem.OrderRef.OrderData);
        }

        /// <summary>
        /// Opens the details window for the clicked history row's order data.
        /// </summary>
        private void OrdersHistory_ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            HistoryVMItem clickedItem = (HistoryVMItem)((Button)sender).DataContext;

            if (clickedItem == null)
                return;

            _oldMethods.ShowHistoryDetailsWindow(clickedItem.OrderRef.OrderData);
        }

        /// <summary>
        /// Builds a print preview of the license certificate from the current status view model and
        /// the user's settings, shown over this control's dock window.
        /// </summary>
        private void BtShowCertificate_Click(object sender, RoutedEventArgs e)
        {
            PrintLicenseCreator printLiccreator = new PrintLicenseCreator(_licenseStatusVM, _mainWindow.UserIdentity.Settings);
            printLiccreator.ShowPrintPreviewForPrintLicense(this.DockWindow);
        }
        #endregion

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Maps a HistoryVMItem to button visibility. Only items in state Created can be Visible. For
    /// identifier-only entries (NotOrderButIdentifiers true), any button parameter gives Visible.
    /// For regular orders, only a parameter other than "SaveBt" does. Example: a regular Created
    /// order with parameter "SaveBt" gives Collapsed; with "SendBt" it gives Visible.
    /// </summary>
    public class OOCanSendToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            HistoryVMItem item = value as HistoryVMItem;

            if (item != null)
            {
                if (item.NotOrderButIdentifiers == true)
                {
                    if (object.Equals(parameter, "SaveBt"))
                    {
                        if (item.State == OrderServerState.Created)
                            return Visibility.Visible;
                    }
                    else
                    {
                        if (item.State == OrderServerState.Created)
                            return Visibility.Visible;
                    }
                }
                else
                {
                    if (object.Equals(parameter, "SaveBt") == false)
                    {
                        if (item.State == OrderServerState.Created)
                            return Visibility.Visible;
                    }
                }
            }

            // Null values, other types and non-Created states all end here as Collapsed.
            return Visibility.Collapsed;
        }

        /// <summary>
        /// One-way converter; converting back always throws NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
