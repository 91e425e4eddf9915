using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Language;
using System.ComponentModel;
using System.Windows.Controls;
using DalbeBex.Common;

namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// Base interface to specialize the views to be included in the DockContainer
/// </summary>
public interface IContent : IControl, INotifyPropertyChanged
{
  /// <summary>
  /// Prpperty for the content part of the Content
  /// </summary>

  IContentView Content { get; }
  
  /// <summary>
  /// Style flags for this content; the values can be combined as a bit set.
  /// </summary>
  StyleResourcesType CurrentStyleType { get; set; }

}
