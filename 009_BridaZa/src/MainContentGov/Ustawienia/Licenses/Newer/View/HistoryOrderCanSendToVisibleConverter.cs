/*
 * Shows a history row's send control for any order, licenses or identifiers, whose state is still
 * Created; other states, null or other value types collapse it.
 */
using BridaZa.ElementySystemu.License.Status;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    public class HistoryOrderCanSendToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is HistoryVMItem item && item.State == OrderServerState.Created)
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Meant for one-way bindings; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
