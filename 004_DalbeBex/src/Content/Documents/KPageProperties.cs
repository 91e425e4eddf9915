/*
 * Describes a page: an A4 size in WPF units of 96 per inch, turned for landscape by swapping width
 * and height, plus margins and the usable wrapper area derived from them. Instances are immutable
 * and compare equal by size, margin and orientation.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.Documents;

public sealed class KPageProperties
{
	/// <summary>
	/// 96 units per inch divided by 2.54 cm per inch. A4 is therefore 21 × 37.795 ≈ 793.70 wide and
	/// 29.7 × 37.795 ≈ 1122.52 tall.
	/// </summary>
	public const double LEN_1CM = 37.79527559055118;

	private const double BOTTOM_MESSAGE_HEIGHT = 11.0;

	private const double STRONA_MARGIN_BOTTOM = 45.6929;

	public static readonly Thickness DefaultPageMargin = new Thickness(LEN_1CM, LEN_1CM, LEN_1CM, STRONA_MARGIN_BOTTOM);

	public const Orientation DefaultOrientation = Orientation.Vertical;

	public static readonly Size PageSizeA4 = new Size(793.7007874015748, 1122.51968503937);

	public Size Size { get; private set; }

	public Thickness Margin { get; private set; }

	public double BottomMessageHeight => BOTTOM_MESSAGE_HEIGHT;

	public double WrapperWidth => Size.Width - Margin.Left - Margin.Right - 0.0001;

	/// <summary>
	/// With the default margins on a vertical page, this is 1122.5197 − 37.7953 − 45.6929 − 11 −
	/// 0.0001 ≈ 1028.0314. WrapperWidth works out to about 718.1101.
	/// </summary>
	public double WrapperHeight => Size.Height - Margin.Top - Margin.Bottom - BottomMessageHeight - 0.0001;

	public Orientation Orientation { get; }

	public KPageProperties(Orientation orientation = Orientation.Vertical)
		: this(DefaultPageMargin, orientation)
	{
	}

	public KPageProperties(Thickness margin, Orientation orientation = Orientation.Vertical)
	{
		Orientation = orientation;
		if (orientation == Orientation.Horizontal)
		{
			Size = new Size(PageSizeA4.Height, PageSizeA4.Width);
		}
		else
		{
			Size = new Size(PageSizeA4.Width, PageSizeA4.Height);
		}
		Margin = margin;
	}

	public KPageProperties(Thickness margin, Size pageSize)
	{
		// The orientation comes from the size, and a square page counts as Vertical.
		Orientation = ((!(pageSize.Width > pageSize.Height)) ? Orientation.Vertical : Orientation.Horizontal);
		Margin = margin;
		Size = pageSize;
	}

	/// <summary>
	/// Two instances are equal only when size, margin and orientation all match, and this agrees
	/// with GetHashCode.
	/// </summary>
	public override bool Equals(object o)
	{
		if (o is KPageProperties kPageProperties && Size == kPageProperties.Size && Margin == kPageProperties.Margin)
		{
			return Orientation == kPageProperties.Orientation;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(Size, Margin, Orientation);
	}
}
