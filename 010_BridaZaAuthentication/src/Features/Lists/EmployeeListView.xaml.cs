using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.Authentication.Features.Lists
{
    /// <summary>
    /// View of the employee and employee team list.
    /// </summary>
    public partial class EmployeeListView : UserControl
    {
        public EmployeeListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A double-click opens the selected employee's or team's profile.
        /// </summary>
        private void List_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (DataContext as EmployeeListModelView)?.OpenDocumentInEditMode();
        }

        /// <summary>
        /// A row's button acts on the selected row, so pressing it selects its row first.
        /// </summary>
        private void Row_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((ListViewItem)sender).IsSelected = true;
        }
    }
}
