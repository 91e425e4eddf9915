/*
 * Code-behind that only loads the profile header's XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Elementy.KORP_P
{
	public partial class KorpP_profil_header : System.Windows.Controls.UserControl {
		public KorpP_profil_header() {
			InitializeComponent();
		}
	}
}
