/*
 * Shows a DateTime in its default ToString form, which is the date and long time in the current
 * culture. Any other value, null included, becomes an empty string.
 */
using System;
using System.Windows.Data;

namespace CSharpClasses.Controls.Converters
{
   public class DateTimeConverter:IValueConverter
   {

      #region IValueConverter Members

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         if ((value!=null) && (value is DateTime))
            return ((DateTime)value).ToString();
         return "";
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         return true;
      }

      #endregion
   }

}
