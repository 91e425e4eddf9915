/*
 * Wraps a single string in a DependencyObject so the text can take part in WPF binding through the
 * Value dependency property.
 */
using System.Windows;

namespace DalbeBex.Common.Types
{
    public class DependencyString : DependencyObject
    {
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Registered with an empty-string default; ToString returns Value, so the wrapper displays
        /// as its text.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value",
                typeof(string),
                typeof(DependencyString),
                new UIPropertyMetadata(""));

        public override string ToString()
        {
            return Value;
        }

        public DependencyString(string s)
        {
            Value = s;
        }
    }
}
