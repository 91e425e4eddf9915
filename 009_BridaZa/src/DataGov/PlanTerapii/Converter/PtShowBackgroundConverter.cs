/*
 * Turns an integer binding value into a WPF Visibility: 2 or more gives Visible and anything lower
 * gives Collapsed, so 1 collapses and 3 shows. Converting back throws, so bindings must be
 * one-way.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace BridaZa.DataGov.PlanTerapii.Converter
{
    public class PtShowBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws for null or for a boxed value that is not an int.
            if ((int)value >= 2) return Visibility.Visible;
            else return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("PtShowBackgroundConverter::ConvertBack nie jest obsługiwany.");
        }

    }
}
