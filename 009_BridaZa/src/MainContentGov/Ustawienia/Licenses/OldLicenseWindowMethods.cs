/*
 * Replaces the history details dock window with a modal window built in code. The summary page is
 * picked by order type and placed in a DockPanel, between the order number at the top and a close
 * button at the bottom. Unlike the base version, there is no lookup for an already open window and
 * no version check, so each call opens a new dialog and blocks until it closes.
 */
using BridaZa.ElementySystemu.License.Order;
using BridaZa.ElementySystemu.License.Pages;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using BridaZa.Stuff.Services;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.MainContentGov.Ustawienia.Licenses
{
    public class OldLicenseWindowMethods : LicenseWindowMethods
    {
        internal OldLicenseWindowMethods(IBridaZaWindow bridaZaWindow, LicenseStatus licenseStatus, INoticesPanel? notices = null) : base(bridaZaWindow, licenseStatus, notices) { }

        /// <summary>
        /// Tworzy i wyświetla okno zamówienia do podglądu informacji o zamówieniu.
        /// </summary>
        /// <param name="orderData">Zamówienie do wyświetlenia.</param>
        public override void ShowHistoryDetailsWindow(LicenseOrderData orderData)
        {
            FrameworkElement vmOrder;

            if (orderData.isIdentifiersOrder)
            {
                // Identifier orders and license orders each have their own summary page, built
                // from the same order data.
                vmOrder = new LicIdentPage_Podsumowanie(orderData);
            }
            else
            {
                vmOrder = new LicZamPage_Podsumowanie(orderData);
            }

            var btnClose = new Button
            {
                Content = "Zamknij",
                FontSize = 16,
                Padding = new System.Windows.Thickness(5),
                Margin = new System.Windows.Thickness(5),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            };

            var bClose = new Border()
            {
                Child = btnClose
            };

            var spOrderGuid = new StackPanel()
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                Margin = new System.Windows.Thickness(5)
            };
            var tbOrderGuid = new TextBlock()
            {
                Text = "Numer zamówienia: ",
                FontSize = 16
            };
            // A read-only TextBox without a border brush lets the order number be selected and
            // copied while looking like plain text.
            var tbbOrderGuid = new TextBox()
            {
                IsReadOnly = true,
                BorderBrush = null,
                FontSize = 16,
                Text = orderData.orderGUID
            };

            spOrderGuid.Children.Add(tbOrderGuid);
            spOrderGuid.Children.Add(tbbOrderGuid);

            var bPage = new Border()
            {
                BorderBrush = System.Windows.Media.Brushes.Gray,
                BorderThickness = new System.Windows.Thickness(0, 1, 0, 1),
                Child = vmOrder
            };

            var dp = new DockPanel();
            // DockPanel fills the remaining space with its last child (LastChildFill defaults to
            // true), so the summary page, added last, takes all the space between the number and
            // the close button.
            dp.Children.Add(bClose);
            DockPanel.SetDock(bClose, System.Windows.Controls.Dock.Bottom);
            dp.Children.Add(spOrderGuid);
            DockPanel.SetDock(spOrderGuid, Dock.Top);
            dp.Children.Add(bPage);

            var w = new System.Windows.Window()
            {
                Title = "Szczegóły zamówienia",
                Width = 1100,
                Height = 700,
                MinWidth = 500,
                MinHeight = 450,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = BridaZaWindow.GetWindow(),
                ShowInTaskbar = false,
                Content = dp
            };

            // The handler captures w and orderData, so the close button can show the raw order and
            // then close this dialog.
            btnClose.Click += (s, bte) => OrdersHistory_ButtonInfo_Click_Close(w, bte, orderData);

            w.ShowDialog();
        }
        void OrdersHistory_ButtonInfo_Click_Close(System.Windows.Window w, System.Windows.RoutedEventArgs e, LicenseOrderData lod)
        {
            // Holding Right Ctrl while clicking close first shows the order as indented JSON in a
            // modal owned by this dialog; the details window closes only after that one does.
            if (Keyboard.IsKeyDown(Key.RightCtrl))
            {
                LicenseWindowMethods.ShowWindowWithText(w, "LicenseOrderData object", 600, 700, JsonConvert.SerializeObject(lod, Formatting.Indented));
            }
            w.Close();
        }
    }
}
