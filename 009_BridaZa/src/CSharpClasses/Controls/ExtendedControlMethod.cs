/*
 * Removes a FrameworkElement from its logical parent. It checks, in order, whether the parent is a
 * Panel, a Decorator, a ContentPresenter or a ContentControl, and clears the slot that holds the
 * element. A parent of any other kind is left as it is.
 */
using CSharpClasses.Controls.Manager;
using System.Windows;
using System.Windows.Controls;

namespace CSharpClasses.Controls
{
    public class ExtendedControlMethod
    {
        public static void RemoveParent(FrameworkElement element)
        {
            DependencyObject parent = element.Parent;
            if(parent == null)
            {
                return;
            }
            Panel panel = parent as Panel;
            if (panel != null)
            {               
                panel.Children.Remove(element); 
                return;
            }
            Decorator border = parent as Decorator;
            if (border != null)
            {                
                // The slot is cleared only when it holds this element, so whatever else is there
                // is kept; both content cases below use the same check.
                if (border.Child == element)
                {
                    border.Child = null;
                }
                return;
            }
            ContentPresenter contentPresenter = parent as ContentPresenter;
            if (contentPresenter != null)
            {   
                if (contentPresenter.Content == element)
                {
                    contentPresenter.Content = null;
                }
                return;
            }
            ContentControl contentControl = parent as ContentControl;
            if (contentControl != null)
            {
                if (contentControl.Content == element)
                {
                    contentControl.Content = null;
                }
                return;
            }            
        }
    }
}
