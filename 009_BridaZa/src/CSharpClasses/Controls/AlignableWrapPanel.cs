using System.Windows;
using System.Windows.Controls;

namespace CSharpClasses.Controls
{
    /// <summary>
    /// This panel wraps children left to right into rows. Each row can then be shifted left,
    /// centred or right according to HorizontalContentAlignment.
    /// </summary>
    public class AlignableWrapPanel : Panel
    {
        /// <summary>
        /// AffectsArrange is used because a change only moves rows sideways; row breaks and sizes
        /// stay the same.
        /// </summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty =
               DependencyProperty.Register("HorizontalContentAlignment",
                       typeof(HorizontalAlignment), typeof(AlignableWrapPanel),
                       new FrameworkPropertyMetadata(HorizontalAlignment.Left,
                               FrameworkPropertyMetadataOptions.AffectsArrange));

        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        /// <summary>
        /// The size returned is the widest row by the sum of all row heights. The break rule here
        /// must match ArrangeOverride, or rows would be placed differently from how they were
        /// measured.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size curLineSize = new Size();
            Size panelSize = new Size();
            UIElementCollection children = InternalChildren;

            for (int i = 0; i < children.Count; i++)
            {
                UIElement child = children[i];

                // Flow passes its own constraint to children
                child.Measure(constraint);

                // this is the size of the child in UV space
                Size sz = child.DesiredSize;

               // A row breaks only when the next child would exceed the width, so a child that
               // exactly fills the remaining space stays on the current row.
               if (curLineSize.Width + sz.Width > constraint.Width) // need to switch to another line
                {
                    panelSize.Width = System.Math.Max(curLineSize.Width, panelSize.Width); // Find the max width of the line so far
                    panelSize.Height += curLineSize.Height; // Add the height of the line to the height of the panel

                    // The element being added becomes the first element of the new line.
                    curLineSize = sz;

                    // If the child is wider than the available constraint room, then add it on its own line and be done with it
                    if (sz.Width > constraint.Width)
                    {
                        // Update the extent info, using this child as the only child for the next line
                        panelSize.Width = System.Math.Max(sz.Width, panelSize.Width);
                        // A child wider than the constraint takes a whole row by itself. The next
                        // child then starts a fresh, empty row.
                        panelSize.Height += sz.Height;
                        // Since this child has taken up its own line
                        // reset the line info so the next child will start a new line
                        curLineSize = new Size();
                    }
                }
                else // Continue to accumulate a line
                {
                    curLineSize.Width += sz.Width;
                    curLineSize.Height = System.Math.Max(sz.Height, curLineSize.Height);
                }
            }

            // Update the best size only with the remainder.
            panelSize.Width = System.Math.Max(curLineSize.Width, panelSize.Width);
            panelSize.Height += curLineSize.Height;

            return panelSize;
        }

        /// <summary>
        /// Rows are rebuilt from DesiredSize using the same break rule as MeasureOverride.
        /// accumulatedV is the top of the current row.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            int firstInLine = 0;
            Size curLineSize = new Size();            
            double accumulatedV = 0;
            UIElementCollection children = InternalChildren;

            for (int i = 0; i < children.Count; i++)
            {

                Size sz = children[i].DesiredSize;

                // The row built so far is laid out before the child that caused the break is
                // placed.
                if ((curLineSize.Width + sz.Width) > arrangeBounds.Width) //need to switch to another line
                {
                    ArrangeLine(accumulatedV, curLineSize, arrangeBounds.Width, firstInLine, i);
                    accumulatedV += curLineSize.Height;                    
                    curLineSize = sz;

                    if (sz.Width > arrangeBounds.Width) // if it's just one child
                    {
                        // The oversized child is arranged alone and firstInLine points to the
                        // child after it, which then starts a fresh, empty row.
                        ArrangeLine(accumulatedV, sz, arrangeBounds.Width, i, i + 1);
                        accumulatedV += sz.Height;                        
                        curLineSize = new Size();
                        firstInLine = i + 1;
                        continue;
                    }
                    firstInLine = i;
                }
                else //continue to accumulate a line
                {
                    curLineSize.Width += sz.Width;
                    curLineSize.Height = System.Math.Max(sz.Height, curLineSize.Height);
                }
            }

            // arrange the remainder
            if (firstInLine < children.Count)
            {
                ArrangeLine(accumulatedV, curLineSize, arrangeBounds.Width, firstInLine, children.Count);
            }
            return arrangeBounds;

        }

        private void ArrangeLine(double y, Size lineSize, double boundsWidth, int start, int end)
        {
            double horizontalOffset = 0;

            HorizontalAlignment horizontalAlignment = HorizontalContentAlignment;

            switch (horizontalAlignment)
            {
                case System.Windows.HorizontalAlignment.Center:
                    // Example: bounds 300 and row width 200 give an offset of 50 for Center and
                    // 100 for Right.
                    horizontalOffset = (boundsWidth - lineSize.Width) * 0.5d;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    horizontalOffset = boundsWidth - lineSize.Width;
                    break;
            }
            UIElementCollection children = InternalChildren;
            for (int i = start; i < end; i++)
            {
                UIElement child = children[i];
                // Each child is stretched to the row height and keeps its own width.
                child.Arrange(new Rect(horizontalOffset, y, child.DesiredSize.Width, lineSize.Height));
                horizontalOffset += child.DesiredSize.Width;
            }
        }
    }
}
