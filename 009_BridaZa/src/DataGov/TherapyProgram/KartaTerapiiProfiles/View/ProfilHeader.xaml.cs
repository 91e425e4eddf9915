using System.Windows.Controls;

namespace BridaZa.DataGov.TherapyProgram.KartaTerapiiProfiles.View
{
    /// <summary>
    /// The header row of the therapy profile: one column per sphere used in therapy.
    /// </summary>
    public partial class ProfilHeader : UserControl
    {
        public ProfilHeader()
        {
            InitializeComponent();
        }
    }
}
