using Prism.Mvvm;
using System.ComponentModel;

namespace DalbeBex.Controls.Primitives.GridViews
{
    /// <summary>
    /// Zawiera informacje o tym w którą stronę i po jakiej kolumnie sortowame jest element kontrolny.
    /// </summary>
    public class GridViewColumnSort :BindableBase
    {
        /// <summary>
        /// By default the sort is ascending and no column is selected. SortColumn is compared with
        /// Equals, so an equal object raises no change.
        /// </summary>
        public ListSortDirection SortDirection { set { if (sortDirection == value) return; SetProperty(ref sortDirection, value); } get => sortDirection; }
        private ListSortDirection sortDirection = ListSortDirection.Ascending;
        public object SortColumn { set { if (Equals(sortColumn, value)) return; SetProperty(ref sortColumn, value);  } get => sortColumn; }
        private object sortColumn = null;
    }
}
