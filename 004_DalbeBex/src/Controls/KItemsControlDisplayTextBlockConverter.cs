/*
 * Reads a DataView and collects every DateTime cell, row by row and column by column, as short
 * dates in the given culture (the current one if none), joined by ", ". Any other input gives
 * null, and a view without dates gives an empty string. It works one way only: ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Data;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Default summary of a KItemsControlWithButtonAction: the dates held by its rows, as short
    /// dates joined with commas.
    /// </summary>
    public class KItemsControlDisplayTextBlockConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not DataView view)
                return null;
            var dates = new List<string>();
            foreach (DataRowView rowView in view)
                foreach (var item in rowView.Row.ItemArray)
                    if (item is DateTime date)
                        dates.Add(date.ToString("d", culture ?? CultureInfo.CurrentCulture));
            return string.Join(", ", dates);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
