/*
 * A user control for one behavior within a region that exposes the title, a spacer flag and an
 * editable result copied into the behavior.
 */
using System.Windows.Controls;
using BridaZa.Documents.Studies.StudyKOJR.Schema;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements
{
  public partial class SingleBehaviorNormalView : UserControl
  {
    public Region Region { get; set; }
    public Behavior Behavior { get; set; }
    public string Title
    {
      get => Behavior.Title;
      set { }
    }
    public bool SpacerVisibility
    {
      get
      {
        return Behavior.IsSpacer;        
      }
    }

    public SingleBehaviorNormalView(Behavior behavior, Region region)
    {
      Behavior = behavior;
      Region = region;
      // Assigning through the property writes the value back to the behavior and runs
      // Region.AnalyzeResult before the view loads.
      Result = Behavior.ResultValue;
      InitializeComponent();
    }

    private char? result;

    public char? Result
    {
      get { return result; }
      set
      {
        result = value;
        // Every set, even with an unchanged value, updates the behavior and re-runs AnalyzeResult,
        // and raises no change notification.
        Behavior.ResultValue = value;
        Region.AnalyzeResult();
      }
    }
  }
}
