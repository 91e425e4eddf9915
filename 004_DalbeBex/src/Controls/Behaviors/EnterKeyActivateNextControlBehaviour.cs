/*
 * Makes the Enter key act like Tab on the attached control by moving focus to the next element.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalbeBex.Controls.Behaviors
{
    /// <summary>
    /// Behavior, das per Enter-Taste auf das nächste Element fokussiert.
    /// </summary>
    public class EnterKeyActivateNextControlBehaviour : Behavior<Control>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels, so Enter is caught before the control handles it; Wrapped
            // lets focus go back to the first element after the last, and Handled keeps the
            // control from also processing the key.
            if (e.Key == Key.Enter)
            {
                AssociatedObject.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next) { Wrapped = true });
                e.Handled = true;
            }
        }
    }
}
