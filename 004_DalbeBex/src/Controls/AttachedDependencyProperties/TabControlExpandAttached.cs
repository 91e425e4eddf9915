/*
 * Declares two attached properties for tab items: Image, which can hold any object, and IconName,
 * a string. Both default to null and have static Get/Set pairs with no change callbacks.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.AttachedDependencyProperties
{
    public class TabControlExpandAttached : DependencyObject
    {
        /// <summary>
        /// Typed as object, so any content can be stored without a cast.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.RegisterAttached("Image", typeof(object), typeof(TabControlExpandAttached), new PropertyMetadata(null));

        public static object GetImage(DependencyObject obj)
        {
            return obj.GetValue(ImageProperty);
        }

        public static void SetImage(DependencyObject obj, object value)
        {
            obj.SetValue(ImageProperty, value);
        }

        public static readonly DependencyProperty IconNameProperty =
            DependencyProperty.RegisterAttached("IconName", typeof(string), typeof(TabControlExpandAttached), new PropertyMetadata(null));

        /// <summary>
        /// Returns object, although the registered type means the stored value is a string or null.
        /// </summary>
        public static object GetIconName(DependencyObject obj)
        {
            return (string)obj.GetValue(IconNameProperty);
        }

        public static void SetIconName(DependencyObject obj, string value)
        {
            obj.SetValue(IconNameProperty, value);
        }
    }
}
