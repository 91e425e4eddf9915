/*
 * Constructor loads the XAML that defines the row's sphere cells used by the mapping methods.
 */
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Controls;
using BridaZa.DataGov.KORP.Structure;

namespace BridaZa.DataGov.KORP.Elementy.KORP_P {
	public partial class KorpP_profil_level_poziom : System.Windows.Controls.UserControl {
		public KorpP_profil_level_poziom() {
			InitializeComponent();
		}

	}
}
