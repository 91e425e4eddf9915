using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.MenuBar;

namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
///   Interface to create Modules to be used enside the Controller/DockWindow
/// </summary>
public interface IDockWindowModule
{
  /// <summary>
  /// To initialize the Pattern for the IEvent/IDockWindowModule
  /// </summary>
  void Initialize();
  
  /// <summary>
  /// To refresh all the components on the module at the same time
  /// </summary>
  void Refresh();
}

/// <summary>
/// To mark IDockWindowModule who want be changed on the Controller
/// </summary>
internal interface IDockWindowModuleContentChanged
{
  /// <summary>
  /// Called with the old and new control when the controller's content is replaced.
  /// </summary>
  void OnContentChanged(IControl oldControl, IControl newControl);
}
