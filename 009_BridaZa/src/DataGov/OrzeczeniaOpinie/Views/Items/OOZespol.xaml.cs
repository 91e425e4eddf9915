using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.OrzeczeniaOpinie.Views.Items
{
    /// <summary>
    /// The committee of an opinion or ruling, bound to its card: the chair and the members, each
    /// chosen from the users eligible for it.
    /// </summary>
    public partial class OOZespol : UserControl
    {
        public OOZespol()
        {
            InitializeComponent();
        }

        private void Dodaj_Click(object sender, RoutedEventArgs e)
        {
            var czlonkowie = ((KartaOrzeczeniaOpinii)DataContext).CzlonkowieZespoluTable;
            czlonkowie.AddRow(czlonkowie.NewTypedRow());
        }

        /// <summary>
        /// A saved member's row stays in the table as deleted, so the save removes it from the database.
        /// </summary>
        private void Usun_Click(object sender, RoutedEventArgs e)
        {
            ((DataRowView)((FrameworkElement)sender).DataContext).Row.Delete();
        }
    }
}
