/*
 * Declares attached values for styling a CheckBox as a slider switch: brushes and icons for the
 * checked and unchecked states, and tooltips for the checked, unchecked and disabled states. The
 * class holds no logic and does not override OnAttached. The values take effect only where a
 * style, template or other code reads them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;

namespace DalbeBex.Controls.Behaviors;

    public class SliderCheckBoxBehaviour : Behavior<CheckBox>
    {
        /// <summary>
        /// The brushes, icons and the unchecked and disabled tooltips default to null. The checked
        /// tooltip defaults to a fixed string, so it shows text even when nothing is set.
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroundProperty = DependencyProperty.RegisterAttached("CheckedBackground", typeof(Brush), typeof(SliderCheckBoxBehaviour), new PropertyMetadata(null));
        public static readonly DependencyProperty UncheckedBackgroundProperty = DependencyProperty.RegisterAttached("UncheckedBackground", typeof(Brush), typeof(SliderCheckBoxBehaviour), new PropertyMetadata(null));
        /// <summary>
        /// Icons are typed object, so any content, such as text or an element, can be supplied.
        /// </summary>
        public static readonly DependencyProperty UncheckedIconProperty = DependencyProperty.RegisterAttached("UncheckedIcon", typeof(object), typeof(SliderCheckBoxBehaviour), new PropertyMetadata(null));
        public static readonly DependencyProperty CheckedIconProperty = DependencyProperty.RegisterAttached("CheckedIcon", typeof(object), typeof(SliderCheckBoxBehaviour), new PropertyMetadata(null));
        /// <summary>
        /// Tooltips are typed object as well, so each can hold plain text or richer tooltip
        /// content.
        /// </summary>
        public static readonly DependencyProperty IsCheckedToolTipProperty = DependencyProperty.RegisterAttached("IsCheckedToolTip", typeof(object), typeof(SliderCheckBoxBehaviour), new PropertyMetadata("AAA"));
        public static readonly DependencyProperty IsUncheckedToolTipProperty = DependencyProperty.RegisterAttached("IsUncheckedToolTip", typeof(object), typeof(SliderCheckBoxBehaviour), new PropertyMetadata(null));
        public static readonly DependencyProperty IsDisableToolTipProperty = DependencyProperty.RegisterAttached("IsDisableToolTip", typeof(object), typeof(SliderCheckBoxBehaviour), new PropertyMetadata(null));


        /// <summary>
        /// Empty constructor; the attached values are registered statically, so creating an
        /// instance adds nothing.
        /// </summary>
        public SliderCheckBoxBehaviour()
        {
        }

        /// <summary>
        /// Accessors follow the attached-property pattern so that XAML can set these values on any
        /// element, not only on a CheckBox.
        /// </summary>
        public static object GetCheckedIcon(DependencyObject obj)
        {
            return obj.GetValue(CheckedIconProperty);
        }

        public static void SetCheckedIcon(DependencyObject obj, object value)
        {
            obj.SetValue(CheckedIconProperty, value);
        }

        public static object GetUncheckedIcon(DependencyObject obj)
        {
            return obj.GetValue(UncheckedIconProperty);
        }

        public static void SetUncheckedIcon(DependencyObject obj, object value)
        {
            obj.SetValue(UncheckedIconProperty, value);
        }

        public static Brush GetCheckedBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(CheckedBackgroundProperty);
        }

        public static void SetCheckedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(CheckedBackgroundProperty, value);
        }

        public static Brush GetUncheckedBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(UncheckedBackgroundProperty);
        }

        public static void SetUncheckedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(UncheckedBackgroundProperty, value);
        }

        /// <summary>
        /// The three tooltip accessors return the raw object; a caller choosing a tooltip by state
        /// reads the matching one of the three.
        /// </summary>
        public static object GetIsCheckedToolTip(DependencyObject obj)
        {
            return obj.GetValue(IsCheckedToolTipProperty);
        }

        public static void SetIsCheckedToolTip(DependencyObject obj, object value)
        {
            obj.SetValue(IsCheckedToolTipProperty, value);
        }

        public static object GetIsUncheckedToolTip(DependencyObject obj)
        {
            return obj.GetValue(IsUncheckedToolTipProperty);
        }

        public static void SetIsUncheckedToolTip(DependencyObject obj, object value)
        {
            obj.SetValue(IsUncheckedToolTipProperty, value);
        }

        public static object GetIsDisableToolTip(DependencyObject obj)
        {
            return obj.GetValue(IsDisableToolTipProperty);
        }

        public static void SetIsDisableToolTip(DependencyObject obj, object value)
        {
            obj.SetValue(IsDisableToolTipProperty, value);
        }
    }
