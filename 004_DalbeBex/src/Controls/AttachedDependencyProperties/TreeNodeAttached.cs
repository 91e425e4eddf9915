/*
 * Declares three attached properties for tree nodes: two int counts that default to 0 and a
 * CanChangePin flag that defaults to true. Each has a static Get/Set pair, and no change callbacks
 * are registered, so the values only matter where other code or templates read them.
 */
using System.Windows;

namespace DalbeBex.Controls.AttachedDependencyProperties
{
    public class TreeNodeAttached : DependencyObject
    {
        /// <summary>
        /// Int count, 0 by default; its accessors come after the other two properties.
        /// </summary>
        public static readonly DependencyProperty PinChildrenCountProperty =
            DependencyProperty.RegisterAttached("PinChildrenCount", typeof(int), typeof(TreeNodeAttached), new PropertyMetadata(0));

        /// <summary>
        /// True by default, so pin changes are allowed unless a node opts out.
        /// </summary>
        public static readonly DependencyProperty CanChangePinProperty =
            DependencyProperty.RegisterAttached("CanChangePin", typeof(bool), typeof(TreeNodeAttached), new PropertyMetadata(true));

        public static bool GetCanChangePin(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanChangePinProperty);
        }

        public static void SetCanChangePin(DependencyObject obj, bool value)
        {
            obj.SetValue(CanChangePinProperty, value);
        }

        /// <summary>
        /// Int count, 0 by default; nothing here keeps it in step with any actual children, so
        /// whoever sets it keeps it current.
        /// </summary>
        public static readonly DependencyProperty ChildrenCountProperty =
            DependencyProperty.RegisterAttached("ChildrenCount", typeof(int), typeof(TreeNodeAttached), new PropertyMetadata(0));

        public static int GetChildrenCount(DependencyObject obj)
        {
            return (int)obj.GetValue(ChildrenCountProperty);
        }

        public static void SetChildrenCount(DependencyObject obj, int value)
        {
            obj.SetValue(ChildrenCountProperty, value);
        }

        public static int GetPinChildrenCount(DependencyObject obj)
        {
            return (int)obj.GetValue(PinChildrenCountProperty);
        }

        public static void SetPinChildrenCount(DependencyObject obj, int value)
        {
            obj.SetValue(PinChildrenCountProperty, value);
        }
    }
}
