using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BridaZa.ElementySystemu.Infos.Converters
{
    /// <summary>
    /// Konwerter do określenia widoczności notek pokazujący, kiedy ostatnio była backupowana baza danych.
    /// 
    /// Nota: Przykładowy sposób definiowania konwertera w XAML:
    /// xmlns:conv="clr-namespace:BridaZa.ElementySystemu.Infos.Converters"
    /// -->
    /// Resources section
    /// --> 
    /// <conv:LastBackupDaysToVisibilityConverter x:Key="LastBackupDaysToVisibilityConverter" />
    /// 
    /// --Przykład użycia binding konwertera:
    /// Visibility="{Binding Path=LastDBBackupDays, Converter={StaticResource LastBackupDaysToVisibilityConverter}}"
    /// 
    /// --Odwrotne sprawdzanie warunków:
    /// Visibility="{Binding Path=LastDBBackupDays, Converter={StaticResource LastBackupDaysToVisibilityConverter}, ConverterParameter=Neg}"
    /// </summary>
    class LastBackupDaysToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Shows the note when days is negative; with the "Neg" parameter it is shown for zero or
        /// more. The value must be a boxed int or the cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int days = (int)value;
            if (parameter != null && (string)parameter == "Neg")
            {
                if (days >= 0)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            else
            {
                if (days < 0)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only one-way binding is supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
