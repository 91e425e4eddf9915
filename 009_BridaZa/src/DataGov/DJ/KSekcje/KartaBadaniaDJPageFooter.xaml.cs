/*
 * Wraps the footer grid from the XAML as a KSekcja that joins onto the preceding section; the
 * options add a 5-unit top margin or drop only the top border line, keeping the left, right and
 * bottom edges.
 */
using System.Windows;
using System.Windows.Controls;


using DalbeBex.Content.Documents;
using DalbeBex.Common;

using BridaZa.Documents.Views.Cards;

namespace BridaZa.DataGov.DJ.KSekcje
{
	/// <summary>
	/// Interaction logic for KartaBadaniaDJPageFooter.xaml
	/// </summary>
	public partial class KartaBadaniaDJPageFooter : UserControl
	{
		public KartaBadaniaDJPageFooter()
		{
			InitializeComponent();
		}

		public KSekcja GetKSekcja(bool withTopMargin = false, bool hasTopLine = true)
		{
			if (withTopMargin)
			{
				this.footerGrid.Margin = new Thickness(0, 5, 0, 0);
			}
			if (!hasTopLine)
			{
				// Changes to the grid persist, so a later call keeps the margin and border edits
				// of earlier calls.
				this.footerGrid.BorderThickness = new Thickness(
					this.footerGrid.BorderThickness.Left,
					0,
					this.footerGrid.BorderThickness.Right,
					this.footerGrid.BorderThickness.Bottom);
			}
			return new KSekcja(this.footerGrid, true) { OptionsConnectPrev = true };
		}
	}
}
