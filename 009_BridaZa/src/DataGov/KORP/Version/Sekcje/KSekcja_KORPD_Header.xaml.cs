/*
 * Code-behind for a WPF user control whose content is defined in its XAML markup.
 */
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Version.Sekcje {
    public partial class KSekcja_KORPD_Header : UserControl {
        public KSekcja_KORPD_Header() {
            // Builds the control's visual tree from the XAML.
            InitializeComponent();
        }
    }
}
