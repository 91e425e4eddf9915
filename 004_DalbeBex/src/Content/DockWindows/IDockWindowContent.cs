using DalbeBex.Content.DockWindows.MenuBar;
using System.Windows;

namespace DalbeBex.Content.DockWindows;

/// <summary>
/// Content that can be placed inside a DockWindow
/// </summary>
public interface IDockWindowContent
{
  /// <summary>
  /// Obtain the visual element to be shown inside the given DockWindow
  /// </summary>
  /// <param name="parentOfContent">DockWindow that holds the content</param>
  UIElement GetDockWindowContent(DockWindow parentOfContent);

  /// <summary>
  ///   Property Access to Window Top Menu
  /// </summary>
  MenuBarModelView TopMenuBar { get; }

  /// <summary>
  ///   Property Access to Window Bottom Menu
  /// </summary>
  MenuBarModelView BottomMenuBar { get; }

  /// <summary>
  /// Content that owns this content
  /// </summary>
  IDockWindowContent OwnerDockWindow { get; }

  /// <summary>
  /// Force close the Window that shows this Content
  /// </summary>
  void CloseContent();

  /// <summary>
  /// The DockWindow that hosts this content.
  /// </summary>
  DockWindow DockWindow { get; }
}
