/*
 * Formats a whole number of grosze as a złoty price string. Division by 100 gives the złoty, and
 * the remainder, padded to two digits, gives the grosze.
 */
using System;
using System.Windows.Data;

namespace CSharpClasses.Controls.Converters
{
   public class GroszeNaCenaStrConverter:IValueConverter
   {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         return Convert((int)value);
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException();
      }


      /// <summary>
      /// For 1205 this gives 12 and 5, formatted as "12,05 zł".
      /// </summary>
      public static string Convert(int cenagr)
      {
         int zl = cenagr / 100;
         int gr = cenagr % 100;
         return string.Format("{0},{1:D2} zł",zl,gr);
      }
   }
}
