namespace BridaZa.Authentication.Features.Staffs.Views
{
	using System.Windows.Controls;

	/// <summary>
	/// Logika interakcji dla klasy StaffProfileView.xaml
	/// </summary>
	public partial class StaffProfileView : UserControl
	{
		/// <summary>
		/// Code-behind only loads the XAML; all content comes from the bound view model.
		/// </summary>
		public StaffProfileView()
		{
			this.InitializeComponent();
		}
    }
}
