/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout, with CA1416
 * warnings suppressed.
 */
#pragma warning disable CA1416
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Version.Sekcje {
    /// <summary>
    /// Interaction logic for KSekcja_KORP_PD.xaml
    /// </summary>
    public partial class KSekcja_KORP_PD : UserControl {
        public KSekcja_KORP_PD() {
            InitializeComponent();
        }
    }
}
