using System.Windows.Controls;
using System.Windows.Input;
using BridaZa.Patients.Features.ListOfPatients.ViewModels;

namespace BridaZa.Patients.Views
{
    /// <summary>
    /// View of the patient and patient group list.
    /// </summary>
    public partial class PatientsListView : UserControl
    {
        public PatientsListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A double-click opens the selected row, as the list's preview command does.
        /// </summary>
        private void KDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (DataContext as PatientsListViewModel)?.OpenDocumentInPreviewMode();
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
