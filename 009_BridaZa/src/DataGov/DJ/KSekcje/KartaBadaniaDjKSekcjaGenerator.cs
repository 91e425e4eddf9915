using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BridaZa.Documents.General;
using DalbeBex.Content.Documents;

namespace BridaZa.DataGov.DJ.KSekcje
{
	/// <summary>
	/// Turns the parts of a card's page into the sections of its document.
	/// </summary>
	public static class KartaBadaniaDjKSekcjaGenerator
	{
		/// <summary>
		/// One section per element of the page's panel, in the page's order (the elements leave the
		/// page for the document); with hasAddedBy the card's examiner closes the list.
		/// </summary>
		public static List<KSekcja> GetListOfKSekcja(Page page, KartaBadania karta, bool hasAddedBy)
		{
			var sections = new List<KSekcja>();
			if (page.Content is Panel panel)
			{
				var elements = panel.Children.OfType<FrameworkElement>().ToList();
				panel.Children.Clear();
				foreach (var element in elements)
				{
					element.DataContext = karta;
					sections.Add(new KSekcja(element, true));
				}
			}
			if (hasAddedBy)
			{
				var addedBy = new TextBlock { Margin = new Thickness(0, 10, 0, 0), DataContext = karta };
				addedBy.SetBinding(TextBlock.TextProperty, new Binding("KartaMainRowView[osoba_badajaca]") { StringFormat = "Wypełnił(a): {0}" });
				sections.Add(new KSekcja(addedBy, true));
			}
			return sections;
		}

		/// <summary>
		/// A section of one element, with the given top and bottom margins (and the data context,
		/// when one is given).
		/// </summary>
		public static KSekcja CreateKSekcjaAutoTB(FrameworkElement element, object dataContext, int top, int bottom)
		{
			element.Margin = new Thickness(element.Margin.Left, top, element.Margin.Right, bottom);
			if (dataContext != null)
				element.DataContext = dataContext;
			return new KSekcja(element, true);
		}
	}
}
