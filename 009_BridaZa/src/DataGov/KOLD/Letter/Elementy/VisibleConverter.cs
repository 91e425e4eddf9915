/*
 * A one-way converter that maps empty or non-empty values to visibility. Any non-null parameter
 * reverses the result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BridaZa.DataGov.KOLD.Letter.Elementy
{
    public class VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, empty and whitespace-only text all count as empty. Without a parameter, empty
            // text is Hidden and anything else is Visible.
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                if (parameter == null)
                {
                    // Hidden keeps the element's layout space while not drawing it, unlike
                    // Collapsed.
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
            else
            {
                if (parameter != null)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
