/*
 * A one-way converter that returns one item of a list split from the bound value's text, choosing
 * it by the index given as the parameter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BridaZa.DataGov.KOLD.Letter.Elementy
{
    public class SplitDuoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing value, a missing parameter or a non-integer parameter yields null.
            if (parameter == null || value == null || !int.TryParse(parameter.ToString(), out int indexInt))
            {
                return null;
            }
            // Commas and spaces both separate items and empty items are dropped. For example, "12,
            // 34" with parameter "1" gives "34", and parameter "2" gives null.
            string[] strings = value.ToString().Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (strings.Count() <= indexInt)
            {
                return null;
            }
            return strings[indexInt];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
