/*
 * Converts a GenerateIdentifiersType value to a bool for WPF binding and back. Type_2 maps to
 * false and any other enum value to true; in the other direction, true gives Type_1 while false or
 * null gives Type_2.
 */
using DalbeBex.Webservice;
using System;
using System.Text;
using System.Windows.Data;

namespace DalbeBex.Common.Converters
{
    public class GenerateIdentifiersTypeConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Input that is not this enum, including null, yields false, the same result as
            // Type_2.
            if (value is GenerateIdentifiersType)
            {
                var enumValue = (GenerateIdentifiersType)value;

                if (enumValue == GenerateIdentifiersType.Type_2)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }


        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The cast throws InvalidCastException when a non-null value is not a bool.
                if ((bool)value == false)
                {
                    return GenerateIdentifiersType.Type_2;
                }
                else
                {
                    return GenerateIdentifiersType.Type_1;
                }
            }

            return GenerateIdentifiersType.Type_2;
        }
    }
}
