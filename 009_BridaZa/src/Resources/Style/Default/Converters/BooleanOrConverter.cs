/*
 * Multi-binding converter that yields true as soon as any bound value is a boolean true.
 * Non-boolean values count as false, and converting back always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BridaZa.Resources.Style.Default.Converters
{
    public class BooleanOrConverter : IMultiValueConverter
    {
        public object Convert(object[] values,
            Type targetType, object parameter, CultureInfo culture)
        {
            foreach (object value in values)
            {
                if (value is bool b && b)
                    return true;
            }
            return false;
        }

        public object[] ConvertBack(object value,
            Type[] targetTypes, object parameter, CultureInfo culture)
            => throw new System.NotSupportedException();

    }
}
