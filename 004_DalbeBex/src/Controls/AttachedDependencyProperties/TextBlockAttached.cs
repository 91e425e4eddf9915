/*
 * Declares an attached string property that rebuilds a TextBlock's inlines whenever its value
 * changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.AttachedDependencyProperties
{
    public class TextBlockAttached : DependencyObject
    {
        public static readonly DependencyProperty TextBBcodeProperty =
            DependencyProperty.RegisterAttached("TextBBcode", typeof(string), typeof(TextBlockAttached), new PropertyMetadata(null, TextBBcodeCallback));

        public static string GetTextBBcode(DependencyObject obj)
        {
            return (string)obj.GetValue(TextBBcodeProperty);
        }

        public static void SetTextBBcode(DependencyObject obj, string value)
        {
            obj.SetValue(TextBBcodeProperty, value);
        }

        /// <summary>
        /// Only TextBlock targets react. A null new value returns before Inlines.Clear, so clearing
        /// the property leaves the old inlines visible; otherwise the inlines are cleared and
        /// rebuilt from the new text by BBCode.ConvertBBCodeToInline.
        /// </summary>
        private static void TextBBcodeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBlock textblock)
            {
                if (e.NewValue == null)
                    return;

                textblock.Inlines.Clear();
                BBCode.ConvertBBCodeToInline(textblock.Inlines, e.NewValue as string);

            }
        }
    }
}
