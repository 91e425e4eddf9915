using BridaZa.Authentication.Features.Employees.ViewModels;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridaZa.Authentication.Features.Employees.Views
{
    /// <summary>
    /// The login and password tab (EmployeeProfilePrimaryDataViewModel). A PasswordBox can't be
    /// bound, so each change hands its SecureString to the view model.
    /// </summary>
    public partial class EmployeeProfilePrimaryDataView : UserControl
    {
        /// <summary>Negates a bool (the tab is enabled when not read-only).</summary>
        public static readonly IValueConverter Not = new NotConverter();

        public EmployeeProfilePrimaryDataView()
        {
            InitializeComponent();
        }

        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is not EmployeeProfilePrimaryDataViewModel vm)
                return;
            if (sender == OldPasswordBox) vm.OldPassword = OldPasswordBox.SecurePassword;
            else if (sender == NewPassword1Box) vm.NewPassword1 = NewPassword1Box.SecurePassword;
            else vm.NewPassword2 = NewPassword2Box.SecurePassword;
        }

        private sealed class NotConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
        }
    }
}
