/*
 * Maps a bool to Visible or Collapsed, and the parameter "Neg" flips the result through XOR.
 * ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CSharpClasses.Controls.Converters
{
   public class BoolToVisibleExConverter : IValueConverter
   {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         // True with "Neg" gives true ^ true, which is false, so Collapsed. A value that is not a
         // bool fails the cast.
         return (bool)value ^ ((parameter != null) && ((string)parameter == "Neg")) ? Visibility.Visible : Visibility.Collapsed;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }
}
