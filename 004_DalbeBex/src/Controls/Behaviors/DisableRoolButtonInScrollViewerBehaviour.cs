/*
 * Subscribes AssociatedObject_ScrollChanged to the ScrollViewer's ScrollChanged event in OnSetup
 * and removes it in OnCleanup, before the base cleanup runs.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;

namespace DalbeBex.Controls.Behaviors
{
    public partial class DisableRoolButtonInScrollViewerBehaviour : BehaviorBase<ScrollViewer>
    {

        protected override void OnSetup()
        {
            base.OnSetup();
            AssociatedObject.ScrollChanged += AssociatedObject_ScrollChanged;
        }

        protected override void OnCleanup()
        {
            AssociatedObject.ScrollChanged -= AssociatedObject_ScrollChanged;
            base.OnCleanup();
        }
    }
}
