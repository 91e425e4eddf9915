/*
 * Reads a flag from an object by property name for a multi-binding: the first string among the
 * values names the property, and the first non-string value is the object. A bool property is
 * returned as is, an int property maps to true only when it is zero, and anything else yields
 * false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace BridaZa.Themes.Converters;

internal class BindingToFieldByNameConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.FirstOrDefault(x => x is string) is string propertyName)
        {
            // A null entry also counts as non-string, so if one comes before the object this match
            // fails and the result is false.
            if (values.FirstOrDefault(x => x is not string) is {} instance)
            {
                PropertyInfo prop = instance.GetType().GetProperty(propertyName);

                if (prop != null && prop.PropertyType == typeof(bool))
                {
                    return prop.GetValue(instance);
                }
                else if (prop != null && prop.PropertyType == typeof(int))
                {
                    return (int)prop.GetValue(instance) == 0;
                }
            }
        }
        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
