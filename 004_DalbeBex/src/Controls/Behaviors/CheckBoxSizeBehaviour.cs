/*
 * Defines an attached string property SizeCheck for CheckBox elements, with the three constant
 * size names as its intended values.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.Behaviors
{
    public class CheckBoxSizeBehaviour : Behavior<CheckBox>
    {
        public const string SMALL = "small";
        public const string MEDIUM = "medium";
        public const string LARGE = "large";

        /// <summary>
        /// The default "medium" is the same text as MEDIUM; the metadata has no change callback, so
        /// setting the property starts nothing in this class.
        /// </summary>
        public static readonly DependencyProperty SizeCheckProperty =
            DependencyProperty.RegisterAttached("SizeCheck", typeof(string), typeof(CheckBoxSizeBehaviour), new PropertyMetadata("medium"));


        public static string GetSizeCheck(DependencyObject obj)
        {
            return (string)obj.GetValue(SizeCheckProperty);
        }

        public static void SetSizeCheck(DependencyObject obj, string value)
        {
            obj.SetValue(SizeCheckProperty, value);
        }
    }
}
