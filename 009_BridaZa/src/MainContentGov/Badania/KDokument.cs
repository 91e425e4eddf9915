/*
 * Stacks its children vertically at full width, pairing child i by index with row definition i
 * rather than by any Grid.Row setting. Measure records the heights of fixed-height rows and
 * collects star rows with their weights. Arrange then splits the leftover height among star rows
 * in proportion to weight, never giving a star row less than its measured height. The split is
 * computed once per measure pass: measure sets a flag and arrange clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using System.ComponentModel;
using DalbeBex;
using DalbeBex.Controls;
using CSharpClasses.Common;

namespace BridaZa.MainContentGov.Badania
{
    public class KDokumentContentControl : Grid
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            // Used as the reported width only when the available width is unbounded.
            double maxWidth = 0.0;

            // State is rebuilt on every measure, so star rows from an earlier pass, including
            // pinned ones, never carry over.
            _elemsStarSize = new List<ElemStarSize>();
            childHeight = 0.0;
            starsValueSum = 0.0;

            for (int i = 0; i < InternalChildren.Count; i++)
            {
                var child = InternalChildren[i];
                // Infinite height lets each child report its natural height, which later serves
                // both as a fixed row height and as a star row's minimum.
                child.Measure(new Size(availableSize.Width, double.PositiveInfinity));

                if (child.DesiredSize.Width > maxWidth)
                    maxWidth = child.DesiredSize.Width;

                // Children beyond the number of row definitions join neither sum, yet arrange
                // still stacks them at their desired height.
                if (i < RowDefinitions.Count)
                {
                    var h = RowDefinitions[i].Height;

                    if (h.IsStar)
                    {
                        starsValueSum += h.Value;
                        // Star rows are added in child order, which arrange relies on when it
                        // walks this list alongside the children.
                        _elemsStarSize.Add(new ElemStarSize(child, h.Value));
                    }
                    else
                    {
                        childHeight += child.DesiredSize.Height;
                    }
                }
            }

            // Makes the next arrange redo the star split, since the sums above have just changed.
            _starsNeedCalculate = true;

            // With bounded height the control claims all available height; with unbounded height it
            // reports the sum of fixed heights plus the measured heights of star rows.
            return new Size(double.IsPositiveInfinity(availableSize.Width) ? maxWidth : availableSize.Width,
                            double.IsPositiveInfinity(availableSize.Height) ?
                            childHeight + _elemsStarSize.Sum(el => el.UIElem.DesiredSize.Height) : availableSize.Height);
        }

        bool _starsNeedCalculate = false;
        List<ElemStarSize> _elemsStarSize = new List<ElemStarSize>();
        /// <summary>
        /// childHeight sums fixed-row heights, starsValueSum holds the weights of star rows still
        /// sharing space, and remHeightForStar holds the height left for them; the star calculation
        /// shrinks the last two as rows are pinned.
        /// </summary>
        private double childHeight;
        private double starsValueSum;
        private double remHeightForStar;

        /// <summary>
        /// Runs one pass of the star split and returns true when a row was pinned to its desired
        /// height, so the caller loops until a pass pins nothing. Example: 200 left with weights 1
        /// and 1 gives 100 each; if the first row wants 150 it is pinned at 150, leaving 50 and
        /// weight 1, and the next pass gives the second row 50.
        /// </summary>
        private bool _CalculateStars()
        {
            // With no height left, every unpinned star row takes its desired height, and the stack
            // can exceed the final size.
            if (remHeightForStar <= 0.0)
            {
                foreach (var el in _elemsStarSize)
                    if (!el.IsNoLonegrStar)
                        el.StarHeight = el.UIElem.DesiredSize.Height;
                return false;
            }

            foreach (var el in _elemsStarSize)
                if (!el.IsNoLonegrStar)
                {
                    el.StarHeight = remHeightForStar * el.Value / starsValueSum;
                    if (el.StarHeight < el.UIElem.DesiredSize.Height)
                    {
                        el.StarHeight = el.UIElem.DesiredSize.Height;
                        // Rows already sized earlier in this pass are recomputed on the next pass
                        // from the reduced remainder and weight.
                        remHeightForStar -= el.StarHeight;
                        el.IsNoLonegrStar = true;
                        starsValueSum -= el.Value;
                        return true; // możliwe powtórzenie
                    }
                }
            return false;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            ElemStarSize elemStar;
            if (_elemsStarSize.Count == 0)
                elemStar = null;
            else
            {
                if (_starsNeedCalculate)
                {
                    // If all weights are zero, the division in the star split would have no
                    // meaningful result, so the sum is treated as 1.
                    if (starsValueSum <= 0.0)
                        starsValueSum = 1.0;
                    remHeightForStar = finalSize.Height - childHeight;

                    while (_CalculateStars()) ;
                    _starsNeedCalculate = false;
                }

                // Because the list follows child order, only its head is compared with each child;
                // after a match the index advances to the next star row.
                elemStar = _elemsStarSize[0];
            }

            int iElemStar = 1;

            double curOffsetHeight = 0.0;

            for (int i = 0; i < InternalChildren.Count; i++)
            {
                var child = InternalChildren[i];
                Rect childRect;
                if (elemStar != null && child == elemStar.UIElem)
                {
                    // Star rows get their computed height instead of their desired height.
                    childRect = new Rect(0, curOffsetHeight, finalSize.Width, elemStar.StarHeight);
                    curOffsetHeight += elemStar.StarHeight;

                    if (iElemStar < _elemsStarSize.Count)
                    {
                        elemStar = _elemsStarSize[iElemStar];
                        iElemStar++;
                    }
                    else
                    {
                        elemStar = null;
                    }
                }
                else
                {
                    childRect = new Rect(0, curOffsetHeight, finalSize.Width, child.DesiredSize.Height);
                    curOffsetHeight += child.DesiredSize.Height;
                }

                child.Arrange(childRect);
            }

            // The full final size is returned whether the stacked rows are taller or shorter than
            // it.
            return finalSize;
        }

        /// <summary>
        /// Holds one star row: its child, its weight, whether it was pinned to its desired height,
        /// and its computed height.
        /// </summary>
        class ElemStarSize
        {
            internal UIElement UIElem;
            internal bool IsNoLonegrStar;
            internal double Value;
            internal double StarHeight;

            internal ElemStarSize(UIElement uiElem, double value)
            {
                UIElem = uiElem;
                IsNoLonegrStar = false;
                Value = value;
                StarHeight = 0.0;
            }
        }
    }
}
