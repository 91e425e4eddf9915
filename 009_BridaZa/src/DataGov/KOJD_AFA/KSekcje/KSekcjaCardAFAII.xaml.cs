namespace BridaZa.DataGov.KOJD_AFA.KSekcje
{
    /// <summary>
    /// The body of the KOJD-AFA-II card (Karta zapisu (rozszerzona)), bound to its row.
    /// </summary>
    public partial class KSekcjaCardAFAII : KSekcjaCardAFA
    {
        public KSekcjaCardAFAII()
        {
            InitializeComponent();
        }
    }
}
