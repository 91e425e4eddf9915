/*
 * Constructor loads the XAML that defines the id, type, description and comment elements that
 * SetText fills.
 */
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Controls;
using BridaZa.DataGov.KORP.Structure;

namespace BridaZa.DataGov.KORP.Elementy.KORP_P
{
	public partial class KorpP_profil_tooltip : System.Windows.Controls.UserControl {
		public KorpP_profil_tooltip() { InitializeComponent(); }

	}
}
