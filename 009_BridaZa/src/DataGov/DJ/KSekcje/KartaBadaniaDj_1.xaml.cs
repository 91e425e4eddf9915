/*
 * Code-behind for the XAML page holding the DJ-1 card layout; it only loads its components.
 */
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Resources.Lang;
using DalbeBex.Content.Documents;

namespace BridaZa.DataGov.DJ.KSekcje
{
	/// <summary>
	/// Interaction logic for KartaBadaniaDj_1.xaml
	/// </summary>
	public partial class KartaBadaniaDj_1 : Page
	{
		public KartaBadaniaDj_1()
		{
			InitializeComponent();
		}
	}
}
