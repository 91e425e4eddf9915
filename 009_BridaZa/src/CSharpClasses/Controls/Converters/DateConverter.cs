/*
 * Shows a DateTime as a short date using the "d" standard format of the thread's current culture,
 * not the culture argument. Any other value, null included, becomes an empty string.
 */
using System;
using System.Windows.Data;

namespace CSharpClasses.Controls.Converters
{
   public class DateConverter:IValueConverter
   {
      #region IValueConverter Members

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         if ((value!=null) && (value is DateTime))
            return ((DateTime)value).ToString("d");
         return "";
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         return true;
      }

      #endregion
   }
}
