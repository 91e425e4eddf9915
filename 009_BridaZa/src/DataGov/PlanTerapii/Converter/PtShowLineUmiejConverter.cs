/*
 * Turns an integer binding value into a bottom-only border Thickness: 1 when the value is
 * positive, otherwise 0, so 0 or -1 draws no line.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BridaZa.DataGov.PlanTerapii.Converter
{
    public class PtShowLineUmiejConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((int)value > 0) return new Thickness(0, 0, 0, 1);
            else return new Thickness(0, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back throws, so bindings must be one-way.
            throw new Exception("PtShowLineUmiejConverter::ConvertBack nie jest obsługiwany.");
        }

    }
}
