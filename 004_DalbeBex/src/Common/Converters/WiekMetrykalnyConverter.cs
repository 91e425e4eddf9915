/*
 * Turns an integer count into a text fragment whose unit word is chosen by the converter
 * parameter. Non-int values and a count of zero both produce an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DalbeBex.Common.Converters
{
    public class WiekMetrykalnyConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int == false)
            {
                return "";
            }
            int input = (int)value;
            // The parameter must not be null, because ToString is called on it. Matching ignores
            // case, so "Y" works like "y", and an unknown key yields "nieokreślone".
            switch (parameter.ToString().ToLower())
            {
                case "y": //lata
                    if (input == 0) { return ""; }
                    // Only "< 5" is tested, so counts 2 to 4, and also any negative count, take
                    // the second word form, while 5 and above take the third; e.g. 3 gives "3
                    // lata, " and 12 gives "12 lat, ".
                    if (input == 1) { return "1 rok, "; }
                    else if (input < 5) { return value.ToString() + " lata, "; }
                    else { return value.ToString() + " lat, "; }
                case "m": //miesiące
                    if (input == 0) { return ""; }
                    if (input == 1) { return "1 miesiąc, "; }
                    else if (input < 5) { return value.ToString() + " miesiące, "; }
                    else { return value.ToString() + " miesięcy, "; }
                case "d": //dni
                    if (input == 0) { return ""; }
                    // Unlike the year and month fragments, the day fragment ends without ", ", and
                    // every count other than 1 uses the same plural form.
                    if (input == 1) { return "1 dzień"; }
                    else { return value.ToString() + " dni"; }
                default: return "nieokreślone";
            }
        }
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
