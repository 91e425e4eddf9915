using System.Windows.Controls;

namespace BridaZa.DataGov.DJ.KSekcje.Elementy
{
	/// <summary>
	/// The DJ-8 card's hint: a button that copies the answers of the earlier DJ cards (the card's
	/// CopyFromOtherCard command) into the summary.
	/// </summary>
	public partial class KartaBadania_Dj8_HelperForFill : UserControl
	{
		public KartaBadania_Dj8_HelperForFill() => InitializeComponent();
	}
}
