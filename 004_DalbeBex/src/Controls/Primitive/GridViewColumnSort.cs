/*
 * Bindable sort state of a grid: the sort column and the direction. Both setters return early on
 * an equal value, so bindings are notified only of real changes.
 */
using Prism.Mvvm;
using System.ComponentModel;
using System.Windows.Controls;

namespace DalbeBex.Controls.Primitive
{
	public class GridViewColumnSort : BindableBase {
		private ListSortDirection sortDirection;
		private object sortColumn;

		public ListSortDirection SortDirection {
			get => sortDirection;
			set {
				if (sortDirection == value)
					return;
				SetProperty(ref sortDirection, value);
			}
		}

		public object SortColumn {
			get => sortColumn;
			set {
				if (Equals(sortColumn, value))
					return;
				SetProperty(ref sortColumn, value);
			}
		}
	}
}
