/*
 * Provides three one-way WPF converters for print settings. Two of them turn a color or duplex
 * value into display text by looking up a text key. The third widens a dock width by a margin
 * taken from the converter parameter. Every ConvertBack throws NotSupportedException, so the
 * bindings can only flow from source to target.
 */
using System;
using BridaZa.Resources.Lang;

namespace BridaZa.ElementySystemu.Drukowanie.Converter
{
  public class PrintColorConverter : System.Windows.Data.IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The key is the prefix followed by the value's text, so a value printing as Grayscale looks
      // up "txtPrintColorGrayscale". A null value throws on ToString.
      return TextDict.GetText("txtPrintColor" + value.ToString(), null, "(brak)");
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }

    #endregion
  }

  public class PrintDuplexConverter : System.Windows.Data.IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return TextDict.GetText("txtPrintDuplex" + value.ToString(), null, "(brak)");
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }

    #endregion
  }

	public class PrintPreviewDockWidthConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double delta, width;
			// Both numbers are parsed with the current culture. For example, width 600 and
			// parameter 10 give 620. If either fails to parse, the input value is returned
			// unchanged.
			if (double.TryParse(parameter.ToString(), out delta) &&
				double.TryParse(value.ToString(), out width))
			{
				return delta * 2 + width;
			}
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
