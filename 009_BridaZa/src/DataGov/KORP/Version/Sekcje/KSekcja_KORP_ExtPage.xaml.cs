/*
 * Code-behind for a WPF user control whose constructor only calls InitializeComponent to build the
 * layout from its XAML, with CA1416 warnings suppressed.
 */
#pragma warning disable CA1416
using DalbeBex.Content.Documents;
using BridaZa.DataGov.KORP.Version.Elementy;
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Version.Sekcje {
    /// <summary>
    /// Interaction logic for KSekcja_KORP_ExtPage.xaml
    /// </summary>
    public partial class KSekcja_KORP_ExtPage : UserControl {
        public KSekcja_KORP_ExtPage() {
            InitializeComponent();
        }
    }
}
