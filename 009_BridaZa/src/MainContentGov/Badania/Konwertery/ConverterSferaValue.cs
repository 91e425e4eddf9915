using System;
using System.Globalization;
using System.Windows.Data;

namespace BridaZa.MainContentGov.Badania.Konwertery
{
    /// <summary>
    /// Shows the mark stored for one attempt of a sphere ("+", "-", "+/-", "nd" or none) without the
    /// padding of its column, and stores an emptied field as no mark.
    /// </summary>
    public class ConverterSferaValue : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null || value is DBNull ? "" : value.ToString().Trim();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value?.ToString().Trim();
            return string.IsNullOrEmpty(text) ? DBNull.Value : text;
        }
    }
}
