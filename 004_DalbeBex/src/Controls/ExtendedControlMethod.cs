using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls
{
    /// <summary>
    /// This class provides methods that 
    /// augment the capabilities of the 
    /// WPF Control Library controls.
    /// </summary>
    public class ExtendedControlMethod
    {
        // RemoveParent
        // Removes an element from it's parent control.
        // The element being removed.
        /// <summary>
        /// Removes a frameworkElement from its parent.
        /// </summary>
        /// <param name="element"></param>
        public static void RemoveParent(FrameworkElement element)
        {
            // Only logical parents are handled: Panel, Decorator, ContentPresenter and
            // ContentControl, checked in that order. With any other parent type the element stays
            // attached.
            var parentContainer = element.Parent;
            if (parentContainer == null) return;
            var panel = parentContainer as Panel;
            var decorator = parentContainer as Decorator;
            var contentPresenter = parentContainer as ContentPresenter;
            var contentControl = parentContainer as ContentControl;

            if (panel != null)
                panel.Children.Remove(element);
            else if (decorator != null)
            {
                // The slot is cleared only when it holds this element, so other content is kept.
                if (decorator.Child == element)
                    decorator.Child = null;
            }
            else if (contentPresenter != null)
            {
                if (contentPresenter.Content == element)
                    contentPresenter.Content = null;
            }
            else if (contentControl != null)
            {
                if (contentControl.Content == element)
                    contentControl.Content = null;
            }
        }
    }
}
