/*
 * Shows a send status view in which clicking the details text swaps it out for the two
 * send-information elements defined in the XAML.
 */
using BridaZa.ElementySystemu.License.Order;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.ElementySystemu.License.Pages
{
    /// <summary>
    /// Interaction logic for LicZamPage_ShowSendStatus.xaml
    /// </summary>
    public partial class LicZamPage_ShowSendStatus : UserControl
    {
        public LicZamPage_ShowSendStatus(LicenseOrder licenseOrder)
        {
            InitializeComponent();
        }

        private void txtPokazSzczegoly_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The check reads the left button's state after any button goes up, so a right-click
            // also passes while the left button is not held.
            if (e.LeftButton == MouseButtonState.Released)
            {
                // Collapsed rather than Hidden frees the text's layout space, and nothing in this
                // class shows it again.
                txtPokazSzczegoly.Visibility = Visibility.Collapsed;
                txtSendInfo.Visibility = Visibility.Visible;
                tbSendInfo.Visibility = Visibility.Visible;
            }
        }
    }
}
