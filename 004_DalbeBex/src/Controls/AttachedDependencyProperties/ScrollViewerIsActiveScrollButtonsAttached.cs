using System.Windows;

namespace DalbeBex.Controls.AttachedDependencyProperties
{
    /// <summary>
    /// Declares four attached bool flags, one for each scroll direction's button. All default to
    /// true, so every button reads as active until set otherwise. No change callbacks are
    /// registered; the values take effect only where templates or code read them.
    /// </summary>
    public class ScrollViewerIsActiveScrollButtonsAttached : DependencyObject
    {
        /// <summary>
        /// Left button flag; true by default.
        /// </summary>
        public static readonly DependencyProperty ScrollLeftButtonIsActiveProperty =
            DependencyProperty.RegisterAttached("ScrollLeftButtonIsActive", typeof(bool), typeof(ScrollViewerIsActiveScrollButtonsAttached), new PropertyMetadata(true));

        public static bool GetScrollLeftButtonIsActive(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollLeftButtonIsActiveProperty);
        }

        public static void SetScrollLeftButtonIsActive(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollLeftButtonIsActiveProperty, value);
        }

        /// <summary>
        /// Right button flag; true by default.
        /// </summary>
        public static readonly DependencyProperty ScrollRightButtonIsActiveProperty =
        DependencyProperty.RegisterAttached("ScrollRightButtonIsActive", typeof(bool), typeof(ScrollViewerIsActiveScrollButtonsAttached), new PropertyMetadata(true));

        public static bool GetScrollRightButtonIsActive(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollRightButtonIsActiveProperty);
        }

        public static void SetScrollRightButtonIsActive(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollRightButtonIsActiveProperty, value);
        }

        /// <summary>
        /// Up button flag; true by default.
        /// </summary>
        public static readonly DependencyProperty ScrollUpButtonIsActiveProperty =
        DependencyProperty.RegisterAttached("ScrollUpButtonIsActive", typeof(bool), typeof(ScrollViewerIsActiveScrollButtonsAttached), new PropertyMetadata(true));

        public static bool GetScrollUpButtonIsActive(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollUpButtonIsActiveProperty);
        }

        public static void SetScrollUpButtonIsActive(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollUpButtonIsActiveProperty, value);
        }

        /// <summary>
        /// Down button flag; true by default.
        /// </summary>
        public static readonly DependencyProperty ScrollDownButtonIsActiveProperty =
            DependencyProperty.RegisterAttached("ScrollDownButtonIsActive", typeof(bool), typeof(ScrollViewerIsActiveScrollButtonsAttached), new PropertyMetadata(true));

        public static bool GetScrollDownButtonIsActive(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollDownButtonIsActiveProperty);
        }

        public static void SetScrollDownButtonIsActive(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollDownButtonIsActiveProperty, value);
        }
    }
}
