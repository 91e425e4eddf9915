/*
 * Multi-value converter that maps three checked flags to a combo box index and maps the index back
 * to the flags.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public class RokCheckToComboIndexConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first true flag wins: flags false, true, true give 2, and no true flag gives 0.
            // values must hold at least three items.
            if (values[0] is true)
                return 1;

            if (values[1] is true)
                return 2;

            if (values[2] is true)
                return 3;

            return 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Index 2 becomes false, true, false; index 0, or any value other than 1 to 3, sets
            // all three flags to false.
            return new object[] { object.Equals(value, 1), object.Equals(value, 2), object.Equals(value, 3) };
        }
    }
}
