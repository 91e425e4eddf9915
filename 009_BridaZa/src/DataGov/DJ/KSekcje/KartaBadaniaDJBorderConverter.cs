/*
 * Turns a tagged value into a Thickness for XAML bindings: the value's string goes to
 * TagExtensionCoder, which reads its "Border" parameter. Conversion runs one way only, since
 * ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using DalbeBex;
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using DalbeBex.Resources;

using DalbeBex.Resources.Lang.TextDict;


namespace BridaZa.DataGov.DJ.KSekcje
{
	public class KartaBadaniaDJBorderConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter,
							  System.Globalization.CultureInfo culture)
		{
			// A null value yields a Thickness of zero on every side.
			if (value == null) return new Thickness();

			Thickness thickValue;
			TagExtensionCoder.GetTagParamValue(value.ToString(), "Border", out thickValue);
			return thickValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter,
								  System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
