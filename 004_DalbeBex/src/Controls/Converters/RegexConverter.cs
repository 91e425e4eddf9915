/*
 * Converts between pattern strings and Regex objects, so a Regex-typed value can be given as text;
 * other source and target types fall back to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DalbeBex.Controls.Converters
{
    public class RegexConverter : TypeConverter
    {

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string reg)
            {
                // The pattern is compiled with no RegexOptions; an invalid pattern makes the Regex
                // constructor throw ArgumentException.
                return new Regex(reg);
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Regex.ToString returns the pattern it was built from, so a string round-trips
                // unchanged, for example "^[0-9]+$" in and out.
                return ((Regex)value).ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
