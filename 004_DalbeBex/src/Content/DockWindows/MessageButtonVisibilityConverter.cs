/*
 * Decides whether one message-box button should be shown, by matching the bound MessageBoxButton
 * value against the button name passed as the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace DalbeBex.Content.DockWindows
{
    internal class MessageButtonVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-string parameter becomes null, so no case matches and the result is
            // Collapsed.
            string? buttonName = parameter as string;
            if (value is MessageBoxButton button)
            {
                switch (buttonName)
                {
                    case "OK":
                        if (button == MessageBoxButton.OK || button == MessageBoxButton.OKCancel)
                            return Visibility.Visible;
                        break;

                    // Yes and No share one rule, because both appear together in YesNo and
                    // YesNoCancel.
                    case "Yes":
                    case "No":
                        if (button == MessageBoxButton.YesNoCancel || button == MessageBoxButton.YesNo)
                            return Visibility.Visible;
                        break;

                    case "Cancel":
                        if (button == MessageBoxButton.YesNoCancel || button == MessageBoxButton.OKCancel)
                            return Visibility.Visible;
                        break;
                }
            }
            // This is the result for unknown names, non-MessageBoxButton values and unmatched
            // pairs; for example, "Cancel" with OK ends here.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }

}
