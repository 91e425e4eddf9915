/*
 * Modal window that displays one license item through data binding: the static ShowDialog sets the
 * item as DataContext, centres the window on its owner and blocks until it closes.
 */
using BridaZa.ElementySystemu.License.Status;
using System.Windows;

namespace BridaZa.MainContentGov.Ustawienia.Licenses
{
    public partial class ShowLicenseDetailsWindow : Window
    {
        public ShowLicenseDetailsWindow()
        {
            InitializeComponent();
        }

        internal static void ShowDialog(Window owner, LicenseVMItem item)
        {
            new ShowLicenseDetailsWindow() { Owner = owner, WindowStartupLocation = WindowStartupLocation.CenterOwner, ShowInTaskbar = false, DataContext = item }.ShowDialog();
        }
    }
}
