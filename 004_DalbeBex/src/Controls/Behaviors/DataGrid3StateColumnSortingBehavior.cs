/*
 * Extends DataGrid column header sorting to a three-step cycle of ascending, descending and
 * unsorted by intercepting the Sorting event.
 */
using Microsoft.Xaml.Behaviors;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace DalbeBex.Controls.Behaviors
{
    /// <summary>
    /// Behavior um für eine DataGrid 3 Zustände für das implizierte Sortieren von Spalten zu definieren: auf, ab, ungeordnet
    /// </summary>
    public class DataGrid3StateColumnSortingBehavior : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            AssociatedObject.Sorting += SortingHandler;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Sorting -= SortingHandler;
        }

        private void SortingHandler(object sender, DataGridSortingEventArgs e)
        {
            // A column already sorted descending is reset instead of toggled: its arrow is
            // cleared, its SortDescription (matched by SortMemberPath) is removed from the default
            // view, the view is refreshed, and Handled stops the DataGrid from switching back to
            // ascending itself.
            if (e.Column.SortDirection == ListSortDirection.Descending)
            {
                var defaultView = CollectionViewSource.GetDefaultView(((DataGrid)sender).Items);

                e.Column.SortDirection = null;
                defaultView.SortDescriptions.Remove(defaultView.SortDescriptions.FirstOrDefault(item => item.PropertyName.Equals(e.Column.SortMemberPath)));
                defaultView.Refresh();
                e.Handled = true;
            }
        }
    }
}
