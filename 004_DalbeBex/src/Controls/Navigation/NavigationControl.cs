/*
 * Extension method that moves keyboard focus from a control to the next element in the given
 * direction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalbeBex.Controls.Navigation
{
    public static class NavigationControl
    {
        public static void ActivateControl(this Control control, FocusNavigationDirection direction)
        {
            control.MoveFocus(new TraversalRequest(direction));
        }
    }
}
