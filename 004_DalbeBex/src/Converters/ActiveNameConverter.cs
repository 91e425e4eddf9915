using System;
using System.Globalization;
using System.Windows.Data;

namespace DalbeBex.Converters {
    /// <summary>
    /// A record's active state (true = active) as the word shown beside its name.
    /// </summary>
    public class ActiveNameConverter : IValueConverter {
        public static string GetActiveNameById(bool active) {
            return active ? "Aktywny" : "Nieaktywny";
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is bool active ? GetActiveNameById(active) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value as string == GetActiveNameById(true);
        }
    }
}
