/*
 * TextBox with hint-text dependency properties and an optional Regex that filters typed input.
 * Each piece of text input is tested against PatternText in OnPreviewTextInput and is dropped by
 * marking the event handled when it fails. RegexPreviewTextChanged applies the same test to
 * ExtendedTextChangedEventArgs for any handler that subscribes it.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DalbeBex.Controls.Converters;
using DalbeBex.Controls.Events;
using CSharpClasses.Controls.Events;

namespace DalbeBex.Controls.Primitive
{
    public class KTextBoxBase : TextBox
    {
        public string HintText
        {
            get => (string)GetValue(HintTextProperty);
            set => SetValue(HintTextProperty, value);
        }

        public Brush HintColor
        {
            get => (Brush)GetValue(HintColorProperty);
            set => SetValue(HintColorProperty, value);
        }

        public double HintFontSize
        {
            get => (double)GetValue(HintFontSizeProperty);
            set => SetValue(HintFontSizeProperty, value);
        }

        [TypeConverter(typeof(RegexConverter))]
        public Regex PatternText
        {
            get => GetValue(PatternTextProperty) as Regex;
            set => SetValue(PatternTextProperty, value);
        }

        public static readonly DependencyProperty HintColorProperty;
        public static readonly DependencyProperty HintTextProperty;
        public static readonly DependencyProperty HintFontSizeProperty;
        public static readonly DependencyProperty PatternTextProperty;

        static KTextBoxBase()
        {
            HintColorProperty = DependencyProperty.Register("HintColor", typeof(Brush), typeof(KTextBoxBase));
            HintTextProperty = DependencyProperty.Register("HintText", typeof(string), typeof(KTextBoxBase));
            HintFontSizeProperty = DependencyProperty.Register("HintFontSize", typeof(double), typeof(KTextBoxBase));
            PatternTextProperty = DependencyProperty.Register("PatternText", typeof(Regex), typeof(KTextBoxBase),
                new PropertyMetadata(null));
            // A style keyed by the KTextBoxBase type then applies instead of the plain TextBox
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KTextBoxBase),
                new FrameworkPropertyMetadata(typeof(KTextBoxBase)));
        }


        /// <summary>
        /// A null pattern or empty text always passes. Only the new input chunk is tested, not the
        /// whole text, and IsMatch succeeds on a match anywhere unless the pattern is anchored. For
        /// example, "a1" passes \d.
        /// </summary>
        private static bool IsTextAllowed(string text, Regex regex)
        {
            if (regex == null || string.IsNullOrEmpty(text))
                return true;
            return regex.IsMatch(text);
        }

        protected void RegexPreviewTextChanged(object sender, ExtendedTextChangedEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text, PatternText);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // The base call runs first, and its Handled value is then overwritten by the pattern
            // test.
            base.OnPreviewTextInput(e);
            e.Handled = !IsTextAllowed(e.Text, PatternText);
        }
    }
}
