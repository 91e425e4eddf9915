/*
 * Maps EnumActivity values to one-character codes for WPF bindings and back again. For example,
 * Logged becomes 'L' and 'B' becomes SessionBrokken.
 */
using System;
using BridaZa.Stuff.Services.Activity;

namespace BridaZa.ElementySystemu.Database
{
  public class ActivityConverter : System.Windows.Data.IValueConverter
  {
    #region IValueConverter Members

    object System.Windows.Data.IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The cast throws for a null or non-EnumActivity value. Enum values not listed here return
      // the character 0.
      switch ((EnumActivity)value)
      {
        case EnumActivity.Logged:
          return 'L';
        case EnumActivity.LoggedOut:
          return 'O';
        case EnumActivity.PasswordChanged:
          return 'P';
        case EnumActivity.SessionBrokken:
          return 'B';
        case EnumActivity.Unknown:
          return 'U';
        default:
          return (char)0;
      }
    }

    object System.Windows.Data.IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any character other than L, O, B or P, including 'U', maps back to Unknown.
			switch ((char)value)
			{
				case 'L':
					return EnumActivity.Logged;
				case 'O':
					return EnumActivity.LoggedOut;
				case 'B':
					return EnumActivity.SessionBrokken;
				case 'P':
					return EnumActivity.PasswordChanged;
				default:
					return EnumActivity.Unknown;
			}
		}

    #endregion
  }
}
