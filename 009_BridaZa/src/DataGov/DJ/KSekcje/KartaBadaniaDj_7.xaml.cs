namespace BridaZa.DataGov.DJ.KSekcje
{
	/// <summary>
	/// The page of the DJ-7 card (the stuttering examination with the disfluency counter's results).
	/// </summary>
	public partial class KartaBadaniaDj_7 :
		System.Windows.Controls.Page
	{
		public KartaBadaniaDj_7() => InitializeComponent();
	}
}
