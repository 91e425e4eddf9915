/*
 * Declares two attached properties for empty print output: a hint visibility that defaults to
 * Visible, and hint text that defaults to null. Both are exposed through static Get/Set pairs and
 * have no change callbacks.
 */
using System.Windows;

namespace DalbeBex.Controls.AttachedDependencyProperties
{
    public class PrintFlagsAttached : DependencyObject
    {
        /// <summary>
        /// Typed as Visibility rather than bool, so templates can bind it straight to Visibility;
        /// Visible is the default.
        /// </summary>
        public static readonly DependencyProperty ShowHintInEmptyPrintProperty =
            DependencyProperty.RegisterAttached("ShowHintInEmptyPrint", typeof(Visibility), typeof(PrintFlagsAttached), new PropertyMetadata(Visibility.Visible));

        public static Visibility GetShowHintInEmptyPrint(DependencyObject obj)
        {
            return (Visibility)obj.GetValue(ShowHintInEmptyPrintProperty);
        }

        public static void SetShowHintInEmptyPrint(DependencyObject obj, Visibility value)
        {
            obj.SetValue(ShowHintInEmptyPrintProperty, value);
        }

        /// <summary>
        /// A null default means no hint text until one is set.
        /// </summary>
        public static readonly DependencyProperty HintTextProperty =
        DependencyProperty.RegisterAttached("HintText", typeof(string), typeof(PrintFlagsAttached), new PropertyMetadata(null));

        public static string GetHintText(DependencyObject obj)
        {
            return (string)obj.GetValue(HintTextProperty);
        }

        public static void SetHintText(DependencyObject obj, string value)
        {
            obj.SetValue(HintTextProperty, value);
        }
    }
}
