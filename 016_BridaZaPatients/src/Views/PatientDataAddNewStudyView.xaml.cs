using System.Windows;
using System.Windows.Controls;

namespace BridaZa.Patients.Views
{
	/// <summary>
	/// Interaction logic for PatientDataAddNewStudyView.xaml
	/// </summary>
	public partial class PatientDataAddNewStudyView : UserControl
	{
		/// <summary>
		/// The XAML holds only an empty ContentControl named mainContent; this constructor only
		/// loads that markup.
		/// </summary>
		public PatientDataAddNewStudyView()
		{
			InitializeComponent();
		}
	}
}
