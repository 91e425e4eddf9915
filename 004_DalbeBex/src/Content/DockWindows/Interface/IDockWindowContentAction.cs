namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// Actions a class can do on the Controller, always try to do via the Controller
/// </summary>
public interface IDockWindowContentAction
{
  /// <summary>
  /// Virtual type do make a save action on the code
  /// </summary>
  void Save();
  /// <summary>
  /// Virtual type do make an Auto-Save action on the code
  /// </summary>
  void AutoSave();
}
