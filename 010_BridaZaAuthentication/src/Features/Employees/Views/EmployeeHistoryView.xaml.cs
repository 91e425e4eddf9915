using System.Windows.Controls;

namespace BridaZa.Authentication.Features.Employees.Views
{
    /// <summary>
    /// The employee's history tab (ActivityListViewModel).
    /// </summary>
    public partial class EmployeeHistoryView : UserControl
    {
        public EmployeeHistoryView()
        {
            InitializeComponent();
        }
    }
}
