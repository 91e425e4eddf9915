using System.Windows.Controls;

namespace BridaZa.Patients.Features.Profiles.Views
{
    /// <summary>
    /// View of PatientDeleteViewModel (registered by the patient list window): the patient, the reason and the menu.
    /// </summary>
    public partial class PatientDeleteView : UserControl
    {
        public PatientDeleteView()
        {
            InitializeComponent();
        }
    }
}
