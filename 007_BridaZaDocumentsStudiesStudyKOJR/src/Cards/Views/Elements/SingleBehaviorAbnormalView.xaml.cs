/*
 * A user control for one behavior within a region that exposes the behavior's title and a flag for
 * showing an extra field. It listens to events on both objects and raises PropertyChanged for the
 * flag so that bindings re-read it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BridaZa.Documents.Studies.StudyKOJR.Schema;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements
{
  public partial class SingleBehaviorAbnormalView : UserControl, INotifyPropertyChanged
  {
    public Region Region { get; set; }
    public Behavior Behavior { get; set; }
    public string Title
    {
      get => Behavior.Title;
      // The empty setter discards writes, so binding to Title never changes the behavior.
      set { }
    }
    public bool ExtraFieldVisibility
    {
      get
      {
        // Shows the field only when all three conditions hold, for example an extra field, a
        // negative region result and a result value of '+'.
        if (Behavior.HasExtraField && Region.IsResultNegative)
          return Behavior.ResultValue.Equals('+');
        else return false;
      }
    }
    public SingleBehaviorAbnormalView(Behavior behavior, Region region)
    {
      Behavior = behavior;
      Region = region;
      // Both events are subscribed because the flag reads state from both objects.
      Region.IsResultNegativeChanged += OnExtraFieldVisibilityChanged;
      Behavior.ResultValueChanged += OnExtraFieldVisibilityChanged;

      InitializeComponent();
    }
    void OnExtraFieldVisibilityChanged(object sender, System.EventArgs e) => OnPropertyChanged(nameof(ExtraFieldVisibility));
    public event PropertyChangedEventHandler PropertyChanged;
    void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }
}
