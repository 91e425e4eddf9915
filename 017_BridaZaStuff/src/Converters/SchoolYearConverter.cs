/*
 * A one-way WPF converter that shows an int start year as a school year. Null, non-int input and 0
 * show the localized "txtAny" text. For example, 2023 becomes "2023/2024". ConvertBack throws, so
 * bindings must not write values back.
 */
using DalbeBex.Resources.Lang.TextDict;
using System;
using System.Globalization;
using System.Windows.Data;

namespace BridaZa.Stuff.Converters
{
    public class SchoolYearConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is int) || (int)value == 0) return LanguageDict.GetText("txtAny", null);
            return value.ToString() + "/" + ((int)value + 1).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
