/*
 * Code-behind that reveals hidden send details on click and keeps their text box scrolled to the
 * newest text.
 */
using DalbeBex.Controls;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    /// <summary>
    /// Interaction logic for LicenseOrderSendView.xaml
    /// </summary>
    public partial class LicenseOrderSendView : UserControl
    {
        public LicenseOrderSendView()
        {
            InitializeComponent();
        }

        private void TxtPokazSzczegoly_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any button release passes this check while the left button is not held, so a
            // right-click also reveals the details; Hidden keeps the link's layout space reserved.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Released)
            {
                txtPokazSzczegoly.Visibility = Visibility.Hidden;
                txtSendInfo.Visibility = Visibility.Visible;
                tbSendInfo.Visibility = Visibility.Visible;
            }
        }

        private void TbSendInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Scrolling on every text change keeps the most recently appended text in view.
            tbSendInfo.ScrollToEnd();
        }
    }
}
