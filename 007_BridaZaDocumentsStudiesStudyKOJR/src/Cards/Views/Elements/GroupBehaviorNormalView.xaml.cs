/*
 * Shows one behavior group: Title reads from the stored Behavior, and each child behavior becomes
 * a SingleBehaviorNormalView added to the behaviorsNormal panel in list order.
 */
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using System.Windows.Controls;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements;
/// <summary>
/// Logika interakcji dla klasy GroupBehaviorNormalView.xaml
/// </summary>
public partial class GroupBehaviorNormalView : UserControl
{
	public Behavior Behavior { get; set; }
	public string Title
	{
		get { return (Behavior.Title); }
	}

	public GroupBehaviorNormalView(Behavior behavior, Region region)
	{
		this.Behavior = behavior;

		InitializeComponent();

		// Must follow InitializeComponent, since behaviorsNormal is assigned only when the markup
		// loads; the same region goes unchanged to every child view.
		foreach (Behavior item in behavior.Behaviors)
		{
			SingleBehaviorNormalView element = new(item, region);
			this.behaviorsNormal.Children.Add(element);
		}
	}
}
