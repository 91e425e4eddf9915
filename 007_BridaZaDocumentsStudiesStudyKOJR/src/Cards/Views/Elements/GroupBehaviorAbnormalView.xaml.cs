/*
 * Shows one behavior group: Title reads from the stored Behavior, and each child behavior becomes
 * a SingleBehaviorAbnormalView added to the behaviorsAbnormal panel in list order.
 */
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using System.Windows.Controls;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements;
/// <summary>
/// Logika interakcji dla klasy GroupBehaviorAbnormalView.xaml
/// </summary>
public partial class GroupBehaviorAbnormalView : UserControl
{
	public Behavior Behavior { get; set; }
	public string Title
	{
		get { return (Behavior.Title); }
	}

	public GroupBehaviorAbnormalView(Behavior behavior, Region region)
	{
		this.Behavior = behavior;

		InitializeComponent();

		// Must follow InitializeComponent, since behaviorsAbnormal is assigned only when the
		// markup loads; the same region goes unchanged to every child view.
		foreach (Behavior item in behavior.Behaviors)
		{
			SingleBehaviorAbnormalView element = new(item, region);
			this.behaviorsAbnormal.Children.Add(element);
		}
	}
}
