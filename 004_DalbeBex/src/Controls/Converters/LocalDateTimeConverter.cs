/*
 * Shows stored DateTime values in local time and turns edited text back into UTC.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DalbeBex.Controls.Converters {
    public class LocalDateTimeConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is DateTime)
            {
                var dt = (DateTime)value;
                dt = dt.ToLocalTime();
                // ToString without arguments formats with the current thread culture, not with the
                // culture parameter.
                return dt.ToString();
            }

            // Null or non-DateTime input shows this fixed text.
            return "0001-01-01 01:00:00";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DateTime.Parse((string)value).ToUniversalTime();
        }
    }
}
