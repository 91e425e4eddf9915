/*
 * Code-behind for a page that turns each child of its root panel into a KSekcja section. The
 * sections are produced lazily. None are produced when Content is not a Panel.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.Documents;

namespace BridaZa.Patients.Views
{
    public partial class PatientPrimaryDataView : Page
    {
        /// <summary>
        /// A Border with this Name becomes a section carrying only the name, with no element.
        /// </summary>
        internal const string COLLECTION_MEMBERS = "collection_members";
        public PatientPrimaryDataView()
        {
            InitializeComponent();
        }

        public IEnumerable<KSekcja> GetKSekcje()
        {
            if (Content is Panel mainPanel)
                foreach (var child in mainPanel.Children)
                {
                    if (child is Border element && element.Name == COLLECTION_MEMBERS)
                    {
                        yield return new KSekcja(
                            null,
                            true)
                        {
                            Name = element.Name
                        };
                    }
                    else
                    {
                        // Every other child is wrapped as its own section.
                        yield return new KSekcja(
                            (System.Windows.FrameworkElement)child,
                            true);
                    }
                }
        }
    }
}
