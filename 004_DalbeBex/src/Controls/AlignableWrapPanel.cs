/*
 * Lays children out left to right, wraps them into rows, and aligns each row left, center or right
 * within the panel's width. MeasureOverride and ArrangeOverride apply the same line-breaking rule
 * to each child's DesiredSize, so the rows found while measuring are the rows that get arranged. A
 * child wider than the available width gets a row of its own. ArrangeOverride tracks each row's
 * child index range and height, then ArrangeLine places that range from a start x chosen by
 * HorizontalContentAlignment.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls
{
    public class AlignableWrapPanel : Panel
    {
        #region HorizontalContentAlignment
        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        /// <summary>
        /// Registered with AffectsArrange, so changing the alignment re-runs only the arrange pass;
        /// the row breaks come from measured sizes and stay as they are.
        /// </summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty =
            DependencyProperty.Register(nameof(HorizontalContentAlignment),
                                        typeof(HorizontalAlignment),
                                        typeof(AlignableWrapPanel),
                                        new FrameworkPropertyMetadata(HorizontalAlignment.Left, FrameworkPropertyMetadataOptions.AffectsArrange));
        #endregion

        protected override Size MeasureOverride(Size constraint)
        {
            var usedSize = new Size();
            var currentLineSize = new Size();

            foreach (UIElement child in InternalChildren)
            {
                // Each child is measured against the whole constraint, not against the space left
                // on the current row.
                child.Measure(constraint);
                var desiredSize = child.DesiredSize;

                // With an infinite width constraint this test never succeeds, so every child stays
                // on one row.
                if (currentLineSize.Width + desiredSize.Width > constraint.Width)
                {
                    usedSize.Width = System.Math.Max(currentLineSize.Width, usedSize.Width);
                    usedSize.Height += currentLineSize.Height;
                    currentLineSize = desiredSize;
                    // An oversize child is closed off as a row by itself at once, and the next
                    // child starts a fresh empty row.
                    if (desiredSize.Width > constraint.Width)
                    {
                        usedSize.Width = System.Math.Max(desiredSize.Width, usedSize.Width);
                        usedSize.Height += desiredSize.Height;
                        currentLineSize = new Size();
                    }
                }
                else
                {
                    currentLineSize.Width += desiredSize.Width;
                    currentLineSize.Height = System.Math.Max(desiredSize.Height, currentLineSize.Height);
                }
            }

            usedSize.Width = System.Math.Max(currentLineSize.Width, usedSize.Width);
            usedSize.Height += currentLineSize.Height;
            return usedSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var firstInLine = 0;
            Size currentLineSize = new Size();
            double accumulatedHeight = 0;

            var children = InternalChildren;

            for (var i = 0; i < children.Count; i++)
            {
                var sz = children[i].DesiredSize;

                // Example with width 100 and child widths 40, 40, 30: the first two make a row 80
                // wide, and since 80 + 30 > 100 the third opens the second row.
                if (currentLineSize.Width + sz.Width > arrangeBounds.Width) //need to switch to another line
                {
                    // When the very first child is too wide, this call gets an empty range (start
                    // equals i) and zero height, so it places nothing.
                    ArrangeLine(accumulatedHeight, currentLineSize, arrangeBounds.Width, firstInLine, i);
                    accumulatedHeight += currentLineSize.Height;
                    currentLineSize = sz;
                    if (sz.Width > arrangeBounds.Width) //the element is wider then the constraint - give it a separate line
                    {
                        ArrangeLine(accumulatedHeight, sz, arrangeBounds.Width, i, i + 1);
                        accumulatedHeight += sz.Height;
                        currentLineSize = new Size();
                        firstInLine = i + 1;
                    }
                    else
                    {
                        firstInLine = i;
                    }
                }
                else //continue to accumulate a line
                {
                    currentLineSize.Width += sz.Width;
                    currentLineSize.Height = System.Math.Max(sz.Height, currentLineSize.Height);
                }
            }

            // Skipped when the last child took a row of its own, because firstInLine then equals
            // the child count.
            if (firstInLine < children.Count)
                ArrangeLine(accumulatedHeight, currentLineSize, arrangeBounds.Width, firstInLine, children.Count);

            return arrangeBounds;
        }

        private void ArrangeLine(double y, Size lineSize, double boundsWidth, int start, int end)
        {
            double x = 0;

            // With bounds 100 and a row 80 wide, Center gives x = 10 and Right gives x = 20; a row
            // wider than the bounds gets a negative x. Left and any other value keep x at 0.
            if (HorizontalContentAlignment == HorizontalAlignment.Center)
                x = (boundsWidth - lineSize.Width) / 2;
            else if (HorizontalContentAlignment == HorizontalAlignment.Right)
                x = boundsWidth - lineSize.Width;

            var children = InternalChildren;

            for (var i = start; i < end; i++)
            {
                UIElement child = children[i];
                // Each child's slot uses its own desired width but the row's tallest height.
                child.Arrange(new Rect(x, y, child.DesiredSize.Width, lineSize.Height));
                x += child.DesiredSize.Width;
            }

        }

    }
}
