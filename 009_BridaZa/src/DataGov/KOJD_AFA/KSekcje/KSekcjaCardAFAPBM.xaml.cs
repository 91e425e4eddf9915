namespace BridaZa.DataGov.KOJD_AFA.KSekcje
{
    /// <summary>
    /// The body of the KOJD-AFA-PBM card (Próby badania mowy), bound to its row.
    /// </summary>
    public partial class KSekcjaCardAFAPBM : KSekcjaCardAFA
    {
        public KSekcjaCardAFAPBM()
        {
            InitializeComponent();
        }
    }
}
