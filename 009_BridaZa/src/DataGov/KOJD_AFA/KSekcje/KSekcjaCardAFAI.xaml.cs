namespace BridaZa.DataGov.KOJD_AFA.KSekcje
{
    /// <summary>
    /// The body of the KOJD-AFA-I card (Karta zapisu (prostsza)), bound to its row.
    /// </summary>
    public partial class KSekcjaCardAFAI : KSekcjaCardAFA
    {
        public KSekcjaCardAFAI()
        {
            InitializeComponent();
        }
    }
}
