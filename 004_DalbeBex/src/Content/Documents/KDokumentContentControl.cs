/*
 * A Grid that stacks its children vertically in its own ArrangeOverride instead of using grid
 * layout. Children listed in _elemsStarSize share the leftover height in proportion to their star
 * values, and the other children get their desired height. SetSections matches the children and
 * row definitions to a list of sections in order, moving each section's box into place and
 * trimming any extras.
 */
using DalbeBex.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.Documents;

public class KDokumentContentControl : Grid
{
	private class ElemStarSize
	{
		/// <summary>
		/// IsNoLonegrStar marks an element that is pinned to its desired height and no longer takes
		/// a proportional share.
		/// </summary>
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

	private const double GridStarSizeCuttingCorrection = 1E-09;

	private bool _starsNeedCalculate;

	private double childHeightNotStar;

	private double starsValueSum;

	private List<ElemStarSize> _elemsStarSize = new List<ElemStarSize>();

	/// <summary>
	/// Shares remHeightForStar by weight. The first element whose share is below its desired height
	/// is pinned at that height, and its height and weight are removed; the method then returns
	/// true so the caller recomputes. For example, with 300 left and weights 1 and 2, the shares
	/// are 100 and 200. If the first element wants 150, it is pinned, and the rerun gives the
	/// second (300 − 150) × 2 / 2 = 150.
	/// </summary>
	private bool _CalculateStars(ref double remHeightForStar)
	{
		// When no height is left, every element still on star sizing just gets its desired height.
		if (remHeightForStar <= 0.0)
		{
			foreach (ElemStarSize item2 in _elemsStarSize)
			{
				if (!item2.IsNoLonegrStar)
				{
					item2.StarHeight = item2.UIElem.DesiredSize.Height;
				}
			}
			return false;
		}
		foreach (ElemStarSize item3 in _elemsStarSize)
		{
			if (!item3.IsNoLonegrStar)
			{
				item3.StarHeight = remHeightForStar * item3.Value / starsValueSum;
				if (item3.StarHeight < item3.UIElem.DesiredSize.Height)
				{
					item3.StarHeight = item3.UIElem.DesiredSize.Height;
					remHeightForStar -= item3.StarHeight;
					item3.IsNoLonegrStar = true;
					starsValueSum -= item3.Value;
					return true;
				}
			}
		}
		return false;
	}

	protected override Size ArrangeOverride(Size finalSize)
	{
		if (_elemsStarSize == null)
		{
			return finalSize;
		}
		ElemStarSize elemStarSize;
		int num;
		if (_elemsStarSize.Count == 0)
		{
			elemStarSize = null;
		}
		else
		{
			if (_starsNeedCalculate)
			{
				// Guards against dividing by zero when the weights sum to zero or less.
				if (starsValueSum <= 0.0)
				{
					starsValueSum = 1.0;
				}
				double remHeightForStar = finalSize.Height - childHeightNotStar;
				while (_CalculateStars(ref remHeightForStar))
				{
				}
				_starsNeedCalculate = false;
			}
			// The star list is expected to be in the same order as InternalChildren, and a cursor
			// moves through it as each matching child is arranged.
			elemStarSize = _elemsStarSize[0];
		}
		num = 1;
		double num2 = 0.0;
		for (int i = 0; i < base.InternalChildren.Count; i++)
		{
			UIElement elem = base.InternalChildren[i];
			Rect finalRect;
			if (elemStarSize != null && elem == elemStarSize.UIElem)
			{
				finalRect = new Rect(0.0, num2, finalSize.Width, elemStarSize.StarHeight);
				num2 += elemStarSize.StarHeight;
				if (num < _elemsStarSize.Count)
				{
					elemStarSize = _elemsStarSize[num];
					num++;
				}
				else
				{
					elemStarSize = null;
				}
			}
			else
			{
				finalRect = new Rect(0.0, num2, finalSize.Width, elem.DesiredSize.Height);
				// A collapsed section box is still arranged, but it does not advance the running
				// top, so the next child starts at the same Y.
				if (!IsKSekcjaAndIsCollapsed(elem))
				{
					num2 += elem.DesiredSize.Height;
				}
			}
			elem.Arrange(finalRect);
		}
		// The height reported back is reduced by 1E-09 whenever it is at least that large.
		if (finalSize.Height >= GridStarSizeCuttingCorrection)
		{
			finalSize.Height -= GridStarSizeCuttingCorrection;
		}
		return finalSize;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool IsKSekcjaAndIsCollapsed(UIElement uiElement)
	{
		if (uiElement is KSekcjaBoxControl kSekcjaBoxControl)
		{
			return kSekcjaBoxControl._parentSection?.HiddenAndCollapsed ?? false;
		}
		return false;
	}

	/// <summary>
	/// A row is appended only when row equals the current count, so callers must go in order. A
	/// negative starHeight means Auto, and Height is assigned only when it differs.
	/// </summary>
	private static void PrepareGridRowDefinition(Grid grid, int row, double starHeight)
	{
		bool flag;
		RowDefinition rowDefinition;
		if (row == grid.RowDefinitions.Count)
		{
			rowDefinition = new RowDefinition();
			grid.RowDefinitions.Add(rowDefinition);
			flag = true;
		}
		else
		{
			rowDefinition = grid.RowDefinitions[row];
			flag = ((starHeight >= 0.0) ? (rowDefinition.Height != new GridLength(starHeight, GridUnitType.Star)) : (rowDefinition.Height != new GridLength(0.0, GridUnitType.Auto)));
		}
		if (flag)
		{
			if (starHeight >= 0.0)
			{
				rowDefinition.Height = new GridLength(starHeight, GridUnitType.Star);
			}
			else
			{
				rowDefinition.Height = new GridLength(0.0, GridUnitType.Auto);
			}
		}
	}

	/// <summary>
	/// Child i is kept if it is already this section's box. Otherwise the box is detached and
	/// inserted at i. For example, children [B, A] with sections [A, B]: A is removed, leaving [B],
	/// then inserted at 0 to give [A, B], and B then matches at i = 1. Every existing child must be
	/// a KSekcjaBoxControl for the cast to succeed.
	/// </summary>
	private static void SetSections(KDokumentContentControl pageContent, List<KSekcja> sections)
	{
		for (int i = 0; i < sections.Count; i++)
		{
			KSekcja kSekcja = sections[i];
			KSekcjaBoxControl kSekcjaBoxControl = ((i < pageContent.Children.Count) ? ((KSekcjaBoxControl)pageContent.Children[i]) : null);
			PrepareGridRowDefinition(pageContent, i, kSekcja.OptionsStarHeight);
			if (kSekcja.BoxControl == kSekcjaBoxControl)
			{
				continue;
			}
			if (kSekcja.BoxControl.Parent == pageContent)
			{
				pageContent.Children.Remove(kSekcja.BoxControl);
			}
			else
			{
				WPFCommonFunctions.RemoveFromParent(kSekcja.BoxControl);
			}
			SetRow(kSekcja.BoxControl, i);
			pageContent.Children.Insert(i, kSekcja.BoxControl);
		}
		// Rows and children beyond the section count are removed.
		if (sections.Count < pageContent.RowDefinitions.Count)
		{
			pageContent.RowDefinitions.RemoveRange(sections.Count, pageContent.RowDefinitions.Count - sections.Count);
		}
		if (sections.Count < pageContent.Children.Count)
		{
			pageContent.Children.RemoveRange(sections.Count, pageContent.Children.Count - sections.Count);
		}
	}

	public void SetSections(List<KSekcja> sections)
	{
		SetSections(this, sections);
	}
}
