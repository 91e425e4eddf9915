/*
 * One-way converter that reads a DataGridCell's value by indexing the cell's DataRowView with the
 * column's SortMemberPath; any other input gives null, and ConvertBack always throws.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace DalbeBex.Converters {
	public class DataRowConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var i = value as DataGridCell;
			if (i != null)
			{
				var t = i.DataContext as DataRowView;
				if (t != null)
				{
					return t[i.Column.SortMemberPath];
				}
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
