/*
 * Binding converter that shows an element only when the bound value has nonempty text.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BridaZa.DataGov.PlanTerapii.Sekcje
{
    public class StringLengthToVisibleConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            // Any value is turned into text with ToString; for example, "" gives Collapsed and
            // "abc" gives Visible.
            return value.ToString().Length > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a binding that writes back through this converter throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
