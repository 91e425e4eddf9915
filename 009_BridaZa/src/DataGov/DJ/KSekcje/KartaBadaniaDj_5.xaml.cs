/*
 * A WPF page whose constructor only loads the layout defined in its XAML.
 */
namespace BridaZa.DataGov.DJ.KSekcje
{
	public partial class KartaBadaniaDj_5 :
		System.Windows.Controls.Page
	{
		public KartaBadaniaDj_5() => InitializeComponent();
	}
}
