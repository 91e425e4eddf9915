/*
 * Maps an object to a WPF Visibility for bindings. With no converter parameter, a non-null value
 * shows the element. Any non-null parameter, whatever its value, reverses the test.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace DalbeBex.Common.Converters
{
    public class ObjectVisibleConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Jezeli nie podano parametrow to sprawdza czy obiekt nie jest nulem
            if (parameter == null)
            {
                return value != null ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                // In the reversed case, a null value becomes Visible and anything else becomes
                // Collapsed.
                return value != null ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
