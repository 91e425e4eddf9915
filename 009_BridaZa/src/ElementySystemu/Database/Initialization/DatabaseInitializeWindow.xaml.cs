/*
 * Shows the initialization wizard as a modal dialog whose XAML-provided DataContext view model
 * receives the model. ShowModal returns true only when the close-request handler sets DialogResult
 * to true, so closing the window any other way yields false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.ElementySystemu.Database.Initialization
{
    public partial class DatabaseInitializeWindow : Window
    {
        public DatabaseInitializeWindow(DatabaseInitializeModel model)
        {
            InitializeComponent();
            ((DatabaseInitializeWindowVM)DataContext).Model = model;
        }

        public static bool ShowModal(Window owner, DatabaseInitializeModel model) 
        {
            var window = new DatabaseInitializeWindow(model)
            {
                Owner = owner,
            };
            return window.ShowDialog() == true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void CloseWindowRequestFromVM(object sender, EventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
