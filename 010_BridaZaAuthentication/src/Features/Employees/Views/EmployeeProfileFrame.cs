using System.Windows.Controls;
using System.Windows.Navigation;

namespace BridaZa.Authentication.Features.Employees.Views
{
    /// <summary>
    /// Shows the employee's profile (EmployeeProfileView, a Page, which WPF hosts only in a Window
    /// or a Frame) in a profile tab; the page is handed the tab's view model.
    /// </summary>
    public class EmployeeProfileFrame : Frame
    {
        public EmployeeProfileFrame()
        {
            var page = new EmployeeProfileView();
            NavigationUIVisibility = NavigationUIVisibility.Hidden;
            Content = page;
            DataContextChanged += (s, e) => page.DataContext = e.NewValue;
        }
    }
}
