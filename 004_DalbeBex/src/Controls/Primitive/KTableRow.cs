/*
 * Panel that holds one row of cells for a KTable and places each child by the column and span the
 * table assigns it. It draws the row's grid lines itself. Measuring first rebuilds the per-column
 * group names and spans in PrepareGroup, then lets the table size the children. Arranging insets
 * each cell by the border that GetBorderElementValue computes for it. Rendering draws column lines
 * that are thicker between different groups, plus outer borders. Whether the row is first or last
 * in the table's rowPaginationControl, or a child's Tag marks a page edge, decides the top and
 * bottom lines.
 */
using DalbeBex.Content.Documents;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace DalbeBex.Controls.Primitive
{
    internal class KTableRow : Panel, INotifyPropertyChanged
    {
        //--------------------------------------------------------------------------------
        #region Variables
        private readonly KTable kTable;

        /// <summary>
        /// Holds one group name per table column, filled by PrepareGroup. It starts empty, so a
        /// render before the first measure draws no column lines.
        /// </summary>
        private string[] groupCollection = new string[0];

        private Size MeasureSize;
        /// <summary>
        /// Guards against re-entrant measuring. It is cleared at Loaded dispatcher priority or at
        /// the start of OnRender.
        /// </summary>
        private bool IsMeasuring;
        /// <summary>
        /// For each starting column, holds the widest span of any child starting there. Rendering
        /// uses it to skip the columns a span covers.
        /// </summary>
        private int[] jumpGroup;

        private Size measureAvaliableSizeLast;

        public event PropertyChangedEventHandler PropertyChanged;

        public ReadOnlyCollection<string> GroupCollection { get => Array.AsReadOnly(groupCollection); }
        #endregion
        //--------------------------------------------------------------------------------
        #region Constructor
        public KTableRow(KTable parent)
        {
            kTable = parent;
        }

        //--------------------------------------------------------------------------------
        #endregion

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        //--------------------------------------------------------------------------------
        #region Measure

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                // Hidden children are not arranged.
                if (!child.IsVisible == true) continue;
                int column = KTable.GetColumn(child);
                int count = KTable.GetColumnSpan(child);

                double ltX = 0;
                double rbX = 0;
                double height = arrangeSize.Height;
                Thickness borderInChild;

                // ltX sums the widths of the columns before the child's column. rbX sums the
                // spanned widths, cut off at the last defined column. With widths [100,50,80],
                // column 1 and span 2 give ltX 100 and rbX 130.
                if (column < kTable.ColumnsWidth.Length)
                {
                    for (int i = 0; i < column; i++)
                    {
                        ltX += kTable.ColumnsWidth[i];
                    }
                    for (int i = column; i < column + count && i < kTable.ColumnsWidth.Length; i++)
                    {
                        rbX += kTable.ColumnsWidth[i];
                    }
                }
                else
                {
                    // A column index past the defined widths puts the child in the last column's
                    // slot: rbX is that width and ltX is the total minus it.
                    rbX = kTable.ColumnsWidth.Length == 0 ? arrangeSize.Width : kTable.ColumnsWidth[^1];
                    ltX = kTable.ColumnsWidth.Sum() - rbX;
                }
                borderInChild = GetBorderElementValue(child);

                // The cell shrinks by its border insets, so the lines drawn in OnRender are not
                // covered by the child.
                child.Arrange(new Rect(new Point(ltX + borderInChild.Left, borderInChild.Top)
                    , new Point(ltX + rbX - borderInChild.Right, height - borderInChild.Bottom - borderInChild.Top)));
            }
            return arrangeSize;
        }

        private void PrepareGroup()
        {
            // Both arrays are rebuilt to the current column count on every measure, so changes to
            // the column definitions are picked up.
            groupCollection = new string[kTable.ColumnDefinitions.Count];
            jumpGroup = new int[kTable.ColumnDefinitions.Count];
            if (jumpGroup.Length != 0)
            {
                foreach (UIElement child in Children)
                {
                    int column = KTable.GetColumn(child);
                    int count = KTable.GetColumnSpan(child);

                    if (column < jumpGroup.Length)
                    {
                        // Only the widest span that starts at a column is kept.
                        jumpGroup[column] = Math.Max(jumpGroup[column], count);
                    }

                    // Every spanned column takes the child's group name. A later child overwrites
                    // an earlier one on shared columns, and spans past the last column are cut
                    // off.
                    for (int i = column; i < column + count; i++)
                    {
                        if (i >= kTable.ColumnDefinitions.Count)
                            break;
                        groupCollection[i] = KTable.GetGroupName(child);
                    }
                }
            }
            OnPropertyChanged(nameof(GroupCollection));
        }

        internal Thickness GetBorderElementValue(UIElement child)
        {
            // A child that is not in this row gets no inset.
            if (Children.IndexOf(child) < 0)
                return new Thickness(0);

            double left;
            double top = 0;
            double right = 0;
            double bottom = 0;
            // Columns past the end are clamped to the last defined column.
            int column = Math.Min(KTable.GetColumn(child), kTable.ColumnDefinitions.Count - 1);
            int colSpan = KTable.GetColumnSpan(child);

            // The first row in rowPaginationControl gets the table's outer top border. Every other
            // row gets the inner line size.
            if (kTable.rowPaginationControl.FirstOrDefault() == this) top = kTable.BorderThickness.Top;
            else top = kTable.InnerLineSize;

            if (kTable.rowPaginationControl.LastOrDefault() == this) bottom = kTable.BorderThickness.Bottom;

            if (child is FrameworkElement f && f.Tag is KSekcjaPositionInfo info)
            {
                if (info.LastOnPage) top = kTable.BorderThickness.Top;
                if (info.FirstOnPage) bottom = kTable.BorderThickness.Bottom;
            }

            // Column 0 gets the outer left border. Other columns get InnerLineSize when they share
            // a group with the previous column and InnerLineSizeDifferentGroup when they don't.
            // Columns outside groupCollection fall back to the outer left border.
            if (column == 0) left = kTable.BorderThickness.Left;
            else if (column > 0 && column < groupCollection.Length)
            {
                if (groupCollection[column] == groupCollection[column - 1])
                    left = kTable.InnerLineSize;
                else left = kTable.InnerLineSizeDifferentGroup;
            }
            else left = kTable.BorderThickness.Left;

            // The right border is added only when the child reaches the last column.
            if (column + colSpan >= kTable.ColumnDefinitions.Count)
            {
                right = kTable.BorderThickness.Right;
            }

            return new Thickness(left, top, right, bottom);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // During a re-entrant call, or while the row is hidden, the cached size is returned.
            if (IsMeasuring || !IsVisible) return MeasureSize;
            // A repeat with the same available size returns the cached size and clears the stored
            // size, so the next identical call measures again. Sizes A, A, A therefore measure,
            // reuse, and measure.
            if (measureAvaliableSizeLast == availableSize)
            {
                measureAvaliableSizeLast = default;
                return MeasureSize;
            }
            IsMeasuring = true;

            measureAvaliableSizeLast = availableSize;

            // Groups are rebuilt before sizing so that border insets match the current column
            // grouping.
            PrepareGroup();

            MeasureSize = kTable.CalculateMeasureChild(availableSize, this);
            // The guard is lifted only at Loaded priority, so measure calls until then return the
            // cached size.
            Dispatcher.BeginInvoke(new Action(() => IsMeasuring = false), DispatcherPriority.Loaded);
            return MeasureSize;
        }
        #endregion
        #region Render (PointList)

        Pen CreatePen(double thickness)
        {
            return new Pen(kTable.BorderBrush, thickness);
        }

        /// <summary>
        /// Collects line segments keyed by pen thickness so each thickness needs one Pen. Each
        /// segment is stored as a Rect from start to end with negative extents clamped to zero, so
        /// end must lie right of or below start.
        /// </summary>
        private void AddPoitnsToDict(Dictionary<double, List<Rect>> dict, double thickness, Point start, Point end)
        {
            if (!dict.ContainsKey(thickness))
            {
                var lt = new List<Rect>();
                dict.Add(thickness, lt);
            }

            dict[thickness].Add(new Rect(start.X, start.Y, Math.Max(end.X - start.X,0), Math.Max(end.Y - start.Y,0)));
        }

        protected override void OnRender(DrawingContext dc)
        {
            // Also clears the measure guard here, in case rendering happens before the deferred
            // reset runs.
            IsMeasuring = false;
            base.OnRender(dc);

            if (kTable.ColumnsWidth == null) return;

            Dictionary<double, List<Rect>> dict = new();

            double width = 0;
            string last = null;
            // width accumulates the x position of each column boundary. Between columns, the line
            // uses InnerLineSize when the group matches the previous column and
            // InnerLineSizeDifferentGroup when it doesn't. The line sits at width plus half its
            // thickness, inside the next cell's left inset.
            for (int i = 0; i < groupCollection.Length; i++)
            {
                double lineThickness = last == groupCollection[i] ? kTable.InnerLineSize : kTable.InnerLineSizeDifferentGroup;
                last = groupCollection[i];

                if (i != 0)
                {
                    var halfThickness = lineThickness / 2;
                    AddPoitnsToDict(dict, lineThickness, new Point(width + halfThickness, 0), new Point(width + halfThickness, ActualHeight));
                }

                // A spanning child advances width across all its columns, and the loop skips the
                // covered ones, so no line is drawn inside the span. With widths [100,50,80] and
                // jumpGroup[0]=2, no line is drawn at 100 and the next one is drawn at 150 plus
                // half its thickness.
                int thComlums = Math.Max(jumpGroup[i], 1);
                for (int j = 0; j < thComlums && i + j < kTable.ColumnsWidth.Length; j++)
                {
                    width += kTable.ColumnsWidth[i + j];
                }

                i += Math.Max(0, thComlums - 1);
            }

            // Mirrors the cell insets: the first row gets the table's top border and every other
            // row the inner line, while only the last row gets a bottom border.
            double topThicknes = kTable.rowPaginationControl.FirstOrDefault() == this ? kTable.BorderThickness.Top : kTable.InnerLineSize;
            double bottomThicknes = kTable.rowPaginationControl.LastOrDefault() == this ? kTable.BorderThickness.Bottom : 0;

            // A child tagged FirstOnPage or LastOnPage forces the full top or bottom border, so a
            // row at a page edge is closed off.
            foreach (var child in Children)
            {
                if (child is FrameworkElement f && f.Tag is KSekcjaPositionInfo info)
                {
                    if (info.FirstOnPage) topThicknes = kTable.BorderThickness.Top;
                    if (info.LastOnPage) bottomThicknes = kTable.BorderThickness.Bottom;
                }
            }

            //--------------------------------------------------------------------------------
            if (kTable.BorderThickness.Left > 0)
            {
                // Outer lines are shifted by half their thickness so the whole pen width stays
                // inside the row. The left line starts below the top line.
                double halfLeft = (kTable.BorderThickness.Left / 2);
                AddPoitnsToDict(dict, kTable.BorderThickness.Left, new Point(halfLeft, topThicknes), new Point(halfLeft, ActualHeight));
            }

            if (kTable.BorderThickness.Right > 0)
            {
                double approxRight = kTable.BorderThickness.Right / 2;
                AddPoitnsToDict(dict, kTable.BorderThickness.Right, new Point(width - approxRight, 0), new Point(width - approxRight, ActualHeight));
            }
            //--------------------------------------------------------------------------------
            if (topThicknes > 0)
            {
                AddPoitnsToDict(dict, topThicknes, new Point(0, topThicknes / 2), new Point(width, topThicknes / 2));
            }
            if (bottomThicknes > 0)
            {
                double bottomLineY = ActualHeight - (bottomThicknes / 2);
                AddPoitnsToDict(dict, bottomThicknes, new Point(0, bottomLineY), new Point(width - 1, bottomLineY));
            }
            //--------------------------------------------------------------------------------
            foreach (var item in dict) //all thicknesses
            {
                var pen = new Pen(kTable.BorderBrush, item.Key);
                foreach (var die in item.Value) // all rects
                {
                    dc.DrawLine(pen, die.TopLeft, die.BottomRight);
                }
            }
        }

        #endregion
    }
}
