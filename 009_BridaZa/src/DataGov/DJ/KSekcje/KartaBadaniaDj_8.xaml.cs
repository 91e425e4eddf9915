namespace BridaZa.DataGov.DJ.KSekcje
{
	/// <summary>
	/// The page of the DJ-8.1;8.2 card (the summary).
	/// </summary>
	public partial class KartaBadaniaDj_8 :
		System.Windows.Controls.Page
	{
		public KartaBadaniaDj_8() => InitializeComponent();
	}
}
