/*
 * Measures its child at the full constraint and reports the child's desired size. On arrange, a
 * FrameworkElement child is first arranged over the whole area. If its ActualHeight is then below
 * the area height minus its top and bottom margins, the child is arranged again at the same size,
 * moved up by half of that gap. Other children just fill the area, and the decorator always
 * reports the full arrange size.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Dekorator imitujący zachowanie TopDekorator, w stylu ContentPresenter przyjmuje że rozmiar rozciągany się do rozmiaru zewnętrznego większego niż rozmiar i ustawia fit do konterener.
    /// </summary>
    public class StretchTopDecorator : Decorator
    {
        protected override Size MeasureOverride(Size constraint)
        {
            var child = this.Child;
            if (child != null)
            {
                child.Measure(constraint);
                return child.DesiredSize;
            }

            return new Size();
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var child = this.Child;
            if (child is FrameworkElement fe)
            {
                // This first pass sets ActualHeight for the comparison below.
                fe.Arrange(new Rect(arrangeSize));

                double margins = (fe.Margin.Top + fe.Margin.Bottom);

                double size = arrangeSize.Height - margins;
                if (fe.ActualHeight < size)
                {
                    // With height 100, no margins and ActualHeight 60, the gap is 40 and the
                    // child's rectangle starts at y = -20.
                    fe.Arrange(new Rect(new Point(0, -(size - fe.ActualHeight) * 0.5f), arrangeSize));
                }

                return arrangeSize;
            };
            if (child != null)
                child.Arrange(new Rect(arrangeSize));


            return arrangeSize;
        }
    }

}
