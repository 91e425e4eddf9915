using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// Interface to know if CANCEL will be called
/// </summary>
public interface IControlContentEvent
{
  /// <summary>
  /// To permit to do something when the user hit the CANCEL button, don't ignore it because you can made the data corrupt
  /// </summary>
  void Cancel();
}
