/*
 * StackPanel that stacks horizontally by default, leaves a ThicknessSeperator-wide gap between
 * visible children and draws a separator line in each gap. Measuring adds the gaps to the base
 * stack size. Arranging places children at their desired sizes with the gaps between them.
 * Rendering walks the same running offsets to draw the lines, snapped to device pixels with
 * guidelines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DalbeBex.Controls.Panels
{
    public class KStackPanel : StackPanel
    {
        public Brush BrushSeperator { get; set; } = Brushes.Black;

        public double ThicknessSeperator { get; set; } = 1;

        static KStackPanel()
        {
            // A new instance stacks horizontally unless Orientation is set explicitly.
            OrientationProperty.OverrideMetadata(typeof(KStackPanel), new FrameworkPropertyMetadata(Orientation.Horizontal));
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Only visible children count, and n of them need n−1 gaps. For example, three visible
            // children with thickness 1 add 2 units along the stacking axis.
            int vis = 0;
            foreach (var item in InternalChildren)
            {
                if (((UIElement)item).IsVisible)
                    vis++;
            }

            Size size = base.MeasureOverride(constraint);
            if (vis > 1)
            {
                if (Orientation == Orientation.Horizontal)
                    size.Width += ThicknessSeperator * (vis - 1);
                else size.Height += ThicknessSeperator * (vis - 1);
            }

            return size;
        }
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double totalSize = 0;
            // The base pass positions the children first. Each visible child is then re-arranged
            // here at offsets that include the gaps, which replaces the base positions.
            base.ArrangeOverride(arrangeSize);
            foreach (UIElement item in InternalChildren)
            {
                if (item.IsVisible == true)
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        // Each child gets its desired length along the stacking axis and the
                        // panel's full extent across it.
                        item.Arrange(new Rect(new Point(0, totalSize), new Point(arrangeSize.Width, totalSize + item.DesiredSize.Height)));
                        totalSize += item.DesiredSize.Height;
                    }
                    else
                    {
                        item.Arrange(new Rect(new Point(totalSize, 0), new Point(item.DesiredSize.Width + totalSize, arrangeSize.Height)));
                        totalSize += item.DesiredSize.Width;
                    }
                    // No gap follows the last child in the collection. The test uses the
                    // collection index, so a hidden last child still leaves a gap after the
                    // previous visible one.
                    if (InternalChildren.IndexOf(item) != InternalChildren.Count - 1)
                        totalSize += ThicknessSeperator;
                }
            }

            // The result is at least the offered size and grows along the stacking axis when
            // children plus gaps need more.
            if (Orientation == Orientation.Vertical)
                return new Size(arrangeSize.Width, Math.Max(totalSize, arrangeSize.Height));
            return new Size(Math.Max(totalSize, arrangeSize.Width), arrangeSize.Height);
        }

        /// <summary>
        /// Real rendering function
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            double leftOrTop = 0;

            double addMe = ThicknessSeperator / 2;

            List<Rect> ltRect = new();
            if (Children.Count > 0)
            {
                foreach (FrameworkElement fe in Children)
                {
                    // The layout slots of the children, in panel coordinates, set the outer bounds
                    // for the guidelines.
                    ltRect.Add(fe.TransformToVisual(this).TransformBounds(LayoutInformation.GetLayoutSlot(fe)));
                }

                // Guidelines at the content bounds, shifted by half the pen width, snap the lines
                // to device pixels so thin separators stay crisp.
                GuidelineSet gs = new GuidelineSet();
                gs.GuidelinesX.Add(ltRect.Min(x => x.Left) + addMe);
                gs.GuidelinesX.Add(ltRect.Max(x => x.Right) + addMe);
                gs.GuidelinesY.Add(ltRect.Min(x => x.Top) + addMe);
                gs.GuidelinesY.Add(ltRect.Max(x => x.Bottom) + addMe);
                dc.PushGuidelineSet(gs);

                // The loop stops before the last child, so no line follows it. Each visible child
                // advances the offset by its desired size, a line is drawn there, and then the gap
                // is skipped. With widths 50, 30, 20 and thickness 1, lines fall at x=50 and x=81.
                for (int i = 0; i < Children.Count - 1; i++)
                {
                    if (Children[i] is FrameworkElement fe && fe.IsVisible == true)
                    {
                        if (Orientation == Orientation.Vertical)
                        {
                            leftOrTop += fe.DesiredSize.Height;
                            dc.DrawLine(new Pen(BrushSeperator, ThicknessSeperator), new Point(0, leftOrTop), new Point(Math.Round(ActualWidth), leftOrTop));
                        }
                        else
                        {
                            leftOrTop += fe.DesiredSize.Width;
                            dc.DrawLine(new Pen(BrushSeperator, ThicknessSeperator), new Point(leftOrTop, 0), new Point(leftOrTop, Math.Round(ActualHeight)));
                        }
                        leftOrTop += ThicknessSeperator;
                    }
                }

                // Removes the guideline set pushed above.
                dc.Pop();
            }
        }
    }
}
