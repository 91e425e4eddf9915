/*
 * Shows a history row's save control only for identifier orders still in the Created state.
 * Anything else collapses it, including a license order, a later state, null or a value that is
 * not a HistoryVMItem.
 */
using BridaZa.ElementySystemu.License.Status;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    public class HistoryOrderCanSaveToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is HistoryVMItem item && item.NotOrderButIdentifiers && item.State == OrderServerState.Created)
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Meant for one-way bindings; converting back is not supported.
            throw new NotImplementedException();
        }
    }
}
