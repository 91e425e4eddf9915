using System.ComponentModel;
using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.Components;

/// <summary>
/// Component that can be shown on a DockWindow
/// </summary>
public interface IKComponent : INotifyPropertyChanged
{
  /// <summary>
  /// Internal to this assembly, so only components declared here can supply the identifier and the
  /// screen order.
  /// </summary>
  internal string Identifier { get; }

  internal int OrderOnScreen { get; }

  bool ShowComponent { get; set; }

  bool IsEnabled { get; set; }

  /// <summary>
  /// The side of the DockWindow where the component is placed.
  /// </summary>
  Dock DockPossition { get; }
}
