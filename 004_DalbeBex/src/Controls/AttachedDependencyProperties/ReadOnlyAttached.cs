/*
 * Declares one attached bool flag, SetReadOnlyOnTrue, defaulting to false, with the static Get/Set
 * pair used from XAML; no change callback is registered.
 */
using System.Windows;

namespace DalbeBex.Controls.AttachedDependencyProperties
{
    public class ReadOnlyAttached : DependencyObject
    {
        public static readonly DependencyProperty SetReadOnlyOnTrueProperty =
            DependencyProperty.RegisterAttached("SetReadOnlyOnTrue", typeof(bool), typeof(ReadOnlyAttached), new PropertyMetadata(false));

        public static bool GetSetReadOnlyOnTrue(DependencyObject obj)
        {
            return (bool)obj.GetValue(SetReadOnlyOnTrueProperty);
        }

        public static void SetSetReadOnlyOnTrue(DependencyObject obj, bool value)
        {
            obj.SetValue(SetReadOnlyOnTrueProperty, value);
        }
    }
}
