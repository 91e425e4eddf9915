using System.Windows.Controls;

namespace BridaZa.DataGov.TherapyProgram.KartaTerapiiProfiles.View
{
    /// <summary>
    /// One age row of the therapy profile.
    /// </summary>
    public partial class AgeShpere : UserControl
    {
        public AgeShpere()
        {
            InitializeComponent();
        }
    }
}
