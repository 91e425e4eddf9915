using System.Windows.Controls;

namespace BridaZa.Patients.Features.Profiles.Views;

/// <summary>
/// Profile tab of a patient's window (PatientProfileVM): personal data, parents, tutor, address
/// and establishment.
/// </summary>
public partial class PatientProfileView : UserControl
{
    public PatientProfileView()
    {
        InitializeComponent();
    }
}
