/*
 * Builds a view tree that mirrors a Region: each nested region becomes its own RegionView and the
 * region's behaviors become one BehaviorsView, all placed in the structs panel. GetKSekcje walks
 * that panel and flattens every child's sections into one list.
 */
using DalbeBex.Content.Documents;
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements;

public partial class RegionView : UserControl
{
	public Region Region { get; set; }
	public bool ShowResult
	{
		get { return (Region.ShowPositiveTextResult); }
	}
	public string Title
	{
		get { return (Region.Title); }
	}

	public RegionView(Region region)
	{
		this.Region = region;

		InitializeComponent();

		// A null or empty list adds nothing; nested regions are added before the behaviors view,
		// so their sections come first in GetKSekcje.
		if (Region.Regions != null &&
			Region.Regions.Count() > 0)
		{
			foreach (Region item in Region.Regions)
			{
				RegionView element = new RegionView(item);
				this.structs.Children.Add(element);
			}
		}
		if (Region.Behaviors != null &&
			Region.Behaviors.Count() > 0)
		{
			BehaviorsView element = new BehaviorsView(Region.Behaviors, Region);
			this.structs.Children.Add(element);
		}
	}

	public List<KSekcja> GetKSekcje()
	{
		List<KSekcja> result = new List<KSekcja>();
		foreach (FrameworkElement item in this.structs.Children)
		{
			if (item is BehaviorsView)
			{
				result.AddRange(((BehaviorsView)item).GetKSekcje());
			}
			else if (item is RegionView)
			{
				result.AddRange(((RegionView)item).GetKSekcje());
			}
			else
			{
				// Any other child becomes one KSekcja itself.
				result.Add(new KSekcja(item, true));
			}
		}
		return (result);
	}
}
