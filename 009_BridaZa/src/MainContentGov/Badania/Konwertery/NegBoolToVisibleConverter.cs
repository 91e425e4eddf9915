/*
 * Maps a bool to visibility inversely: false shows the element, true collapses it, and converting
 * back yields true for any state other than Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BridaZa.MainContentGov.Badania.Konwertery
{
    public class NegBoolToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed bool; any other type makes the cast throw.
            if (!(bool)value)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Visibility)value != Visibility.Visible;
        }
    }   
}
