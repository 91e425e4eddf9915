using DalbeBex.Common;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DalbeBex.Controls.Converters
{
    /// <summary>
    /// One possible value converter (besides EnumToCheckGroupSelectionConverter) for an MVVMGroupSelection.
    /// Member of a RadioButton group. 
    /// For a generic conversion of an underlying value to its equivalent bool true/false.
    /// (e.g., to generate a RadioButton.IsChecked attribute from a value such as an int, string etc.) 
    /// </summary>
    public class ValueToCheckGroupSelectionConverter : Freezable, IValueConverter
    {
        // for enum types, null means "not set" as it has no assigned group selection.
        // non-nullable value types "not set" means we need to set a "magic" value to represent this state
        public static readonly DependencyProperty UnselectedValueProperty =
            DependencyProperty.Register("UnselectedValue", typeof(object), typeof(ValueToCheckGroupSelectionConverter), new PropertyMetadata(null));

        /// <summary>
        /// Freezable requires this factory for its clones.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new ValueToCheckGroupSelectionConverter();
        }

        public object UnselectedValue
        {
            get { return GetValue(UnselectedValueProperty); }
            set { SetValue(UnselectedValueProperty, value); }
        }

        /// <summary>
        /// Returns true when value equals parameter. XAML parameters arrive as strings, so a string
        /// parameter is first converted to the value's runtime type. "null" in any case matches
        /// only a null value. If the conversion fails the result is false, because value is
        /// non-null there.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string))
            {
                if (parameter is string s)
                {
                    if (string.Equals(s, "null", StringComparison.OrdinalIgnoreCase))
                        parameter = null;
                    else if (value != null)
                    {
                        try
                        {
                            parameter = System.Convert.ChangeType(s, value.GetType());
                        }
                        catch
                        {
                            // unexpected conversion problem, ignore it and use null
                            parameter = null;
                        }
                    }

                }
            }

            return object.Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything but true writes UnselectedValue instead of the parameter. A non-nullable
            // target without an UnselectedValue throws.
            if (!object.Equals(value, true))
            {
                // not checked for our value, so return "not set" current value
                if (UnselectedValue == null && !UniversalFunctions.IsNullAssignableType(targetType))
                    throw new ArgumentException("UnselectedValue must be set when ValueType");
                parameter = UnselectedValue;
            }
            // A string parameter is converted to the target type, using T for Nullable<T>. "null"
            // gives null or, for value types, UnsetValue. A failed conversion also gives
            // UnsetValue, which leaves the source untouched.
            if (targetType != typeof(string))
            {
                if (parameter is string s)
                {
                    if (string.Equals(s, "null", StringComparison.OrdinalIgnoreCase))
                    {
                        if (UniversalFunctions.IsNullAssignableType(targetType))
                        {
                            return null;
                        }
                        else
                        {
                            return DependencyProperty.UnsetValue;
                        }
                    }
                    try
                    {
                        return System.Convert.ChangeType(s, Nullable.GetUnderlyingType(targetType) ?? targetType);
                    }
                    catch
                    {
                        // unexpected conversion problem, so return "do not set" value
                        return DependencyProperty.UnsetValue;
                    }
                }
            }
            // String targets and non-string parameters are passed back as they stand.
            return parameter;
        }
    }
}
