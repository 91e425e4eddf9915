/*
 * Keeps a scroll viewer's four scroll-button flags in step with its position: on every scroll
 * change, left and up are active while their offset is above 0, right and down while it is below
 * the scrollable extent. With horizontal offset 0 of 300, left is off and right on.
 */
using System.Windows.Controls;
using DalbeBex.Controls.AttachedDependencyProperties;

namespace DalbeBex.Controls.Behaviors
{
    public partial class DisableRoolButtonInScrollViewerBehaviour
    {
        /// <summary>
        /// A scroll button is active only while there is still room to scroll its way.
        /// </summary>
        private void AssociatedObject_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var sv = AssociatedObject;
            ScrollViewerIsActiveScrollButtonsAttached.SetScrollLeftButtonIsActive(sv, sv.HorizontalOffset > 0);
            ScrollViewerIsActiveScrollButtonsAttached.SetScrollRightButtonIsActive(sv, sv.HorizontalOffset < sv.ScrollableWidth);
            ScrollViewerIsActiveScrollButtonsAttached.SetScrollUpButtonIsActive(sv, sv.VerticalOffset > 0);
            ScrollViewerIsActiveScrollButtonsAttached.SetScrollDownButtonIsActive(sv, sv.VerticalOffset < sv.ScrollableHeight);
        }
    }
}
