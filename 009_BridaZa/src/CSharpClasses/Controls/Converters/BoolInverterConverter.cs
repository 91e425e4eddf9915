/*
 * Negates a bound boolean in both directions. A value that is not a bool becomes false when
 * converting and true when converting back.
 */
using System;
using System.Windows.Data;

namespace CSharpClasses.Controls.Converters
{
   public class BoolInverterConverter:IValueConverter
   {

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         if (value is bool)
            return !(bool)value;
         return false;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         if (value is bool)
            return !(bool)value;
         return true;
      }
   }
}
