/*
 * Constructor loads the XAML that defines row1 to row6 and the other named elements used by
 * AddResult.
 */
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Controls;
using BridaZa.DataGov.KORP.Structure;

namespace BridaZa.DataGov.KORP.Elementy.KORP_P {
	public partial class KorpP_profil_poziom_wieku : System.Windows.Controls.UserControl {
		public KorpP_profil_poziom_wieku() {
			InitializeComponent();
		}

	}
}
