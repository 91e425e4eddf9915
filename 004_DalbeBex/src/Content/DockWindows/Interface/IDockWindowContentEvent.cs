using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
///   Used when the Controller need to fire some event on the inner Window/View/Content classes
/// </summary>
public interface IDockWindowContentEvent
{
  /// <summary>
  ///   Fired when the Window is shown and starts to be in use
  /// </summary>
  void OnContentActivate();

  /// <summary>
  ///   Fired when the User leave this DockWindow
  /// </summary>
  void OnContentDeactivate();
}
