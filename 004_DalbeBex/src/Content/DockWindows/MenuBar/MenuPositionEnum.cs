using System.Windows.Controls;
using System.Windows.Media.Effects;
using DalbeBex.Collections;
using DalbeBex.Content.DockWindows.Interface;
using Prism.Commands;

namespace DalbeBex.Content.DockWindows.MenuBar;

/// <summary>
/// Menu Item Position in the Menu
/// </summary>
public enum MenuPositionEnum
{
  /// <summary>
  /// All the <see cref="MenuItemModelView"/>'s listed on <see cref="MenuBarModelView.FirstMenuItems"/> on the Left side
  /// </summary>
  Left,
  
  /// <summary>
  /// All the <see cref="MenuItemModelView"/>'s listed on <see cref="MenuBarModelView.MiddleMenuItems"/> on the Center side
  /// </summary>
  Center,
  
  /// <summary>
  /// All the <see cref="MenuItemModelView"/>'s listed on <see cref="MenuBarModelView.LastMenuItems"/> on the Right side
  /// </summary>
  Right
}
