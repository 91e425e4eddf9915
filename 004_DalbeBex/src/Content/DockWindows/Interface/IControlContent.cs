using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Language;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// Content shown in a DockWindow together with its controller and menu bars.
/// </summary>
public interface IControlContent : IControl, INotifyPropertyChanged
{
  /// <summary>
  ///   Property Access to Window Bottom Menu
  /// </summary>
  MenuBarModelView BottomMenuBar { get; }
  /// <summary>
  ///   Property Access to Window Top Menu
  /// </summary>
  MenuBarModelView TopMenuBar { get; }
  /// <summary>
  ///   This Window The PArent
  /// </summary>
  IDockWindowController Controller { get; }
  
  /// <summary>
  /// Obtain the title to be shown on the window on the fist tab showing this title
  /// </summary>
  string Title { get; }
}
