using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// A DockWindow controller that also manages bookmarks.
/// </summary>
public interface IDockWindowBookmarks : IDockWindowController
{
  /// <summary>
  /// Bookmarks to show on DataWindow
  /// </summary>
  ReadOnlyObservableCollection<IBookmark> Bookmarks { get; }

  /// <summary>
  /// Action whne Bookmark IsActive value changed
  /// </summary>
  ICommand BookmarkCommand { get; }

  /// <summary>
  /// Actual bookmark to hide/show control's classes
  /// </summary>
  IBookmark? CurrentBookmarkSelected { get; }

}

/// <summary>
/// One bookmark entry shown on a DockWindow.
/// </summary>
public interface IBookmark : IControl
{
  string Title { get; }
  string Description { get; }
  /// <summary>
  /// Whether this bookmark is currently active.
  /// </summary>
  bool BookmarkIsActive { get; }
}

/// <summary>
/// Implemented by classes that react when a bookmark is turned off.
/// </summary>
public interface IBookmarkActions
{
  
  /// <summary>
  /// Fired when a Bookmark set IsActive value to False
  /// </summary>
  public void UnactivateBookmark();
}
