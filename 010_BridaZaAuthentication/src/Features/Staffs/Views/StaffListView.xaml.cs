/*
 * On a double-click in the grid, asks the list view model, when it is the data context, to open
 * the profile of the selected row.
 */
namespace BridaZa.Authentication.Features.Staffs.Views
{
	using System.Windows.Controls;
	using System.Windows.Input;

	using BridaZa.Authentication.Features.Staffs.ViewModels;
	/// <summary>
	/// Logika interakcji dla klasy StaffListView.xaml
	/// </summary>
	public partial class StaffListView : UserControl
	{
		public StaffListView()
		{
			this.InitializeComponent();
		}

        private void KDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
			(this.DataContext as StaffListModelView)?.OpenStaffProfile();
        }
    }
}
