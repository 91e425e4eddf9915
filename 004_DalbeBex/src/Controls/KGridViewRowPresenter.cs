/*
 * Row presenter that gives each cell presenter a right margin of -1 before the usual measure.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls
{
  public class KGridViewRowPresenter : GridViewRowPresenter
  {
    public KGridViewRowPresenter() { }
    protected override Size MeasureOverride(Size constraint) {
      for (int i = 0; i < VisualChildrenCount; i++) {
        if (GetVisualChild(i) is ContentPresenter cp) {
          // A negative right margin lets each cell extend one unit past its column slot.
          cp.Margin = new Thickness(0, 0, -1, 0);
        }
      }
      return base.MeasureOverride(constraint);
    }
    protected override Size ArrangeOverride(Size arrangeSize) { return base.ArrangeOverride(arrangeSize); }
  }
}
