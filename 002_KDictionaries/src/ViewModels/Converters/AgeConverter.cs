/*
 * Shows an age held in months as years, or as years and months separated by a semicolon, and
 * parses such text back to months.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace KDictionaries.ViewModels.Converters
{
    public class AgeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var ageMonths = (int)value;
            // For example 30 months gives 2 years and 6 months, shown as "2;6"; 24 months gives
            // just "2".
            var years = ageMonths / 12;
            var months = ageMonths % 12;
            string result = "";
            if (months != 0) result = $"{years};{months}";
            else result = $"{years}";
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value == null) return DependencyProperty.UnsetValue;
            string stringValue = (string)value;
            string[] values = stringValue.Split(';');
            // More than one semicolon, as in "1;2;3", is rejected.
            if (values.Length > 2) return DependencyProperty.UnsetValue;
            int years;
            if (!int.TryParse(values[0], out years)) return DependencyProperty.UnsetValue;
            // Years must lie between 0 and 200; "3" then yields 36.
            if (years < 0 || years > 200) return DependencyProperty.UnsetValue;
            int result = years * 12;
            if (values.Length == 1) return result;
            // A trailing semicolon, as in "3;", counts as whole years; "2;6" gives 24 + 6 = 30 and
            // "2;12" is rejected.
            if (string.IsNullOrWhiteSpace(values[1])) return result;
            int months;
            if (!int.TryParse(values[1], out months)) return DependencyProperty.UnsetValue;
            if (months < 0 || months > 11) return DependencyProperty.UnsetValue;
            result += months;
            return result;
        }
    }
}
