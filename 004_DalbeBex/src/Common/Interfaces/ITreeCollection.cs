using System.Collections.Generic;
using DalbeBex.Collections.Trees;
using System.ComponentModel;
using System.Collections.ObjectModel;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;

namespace DalbeBex.Common.Interfaces;

/// <summary>
/// Anything that exposes root tree nodes for binding.
/// </summary>
public interface ITreeCollection
{
  ReadOnlyObservableCollection<TreeNode> Children { get; }
}
/// <summary>
/// Contract for a tree root with filtering, selection and edit mode.
/// </summary>
public interface ITreeRootManager : ITreeCollection
{
  

  /// <summary>
  ///   Current Edit Mode Value
  /// </summary>
  bool IsInEditMode { get; }

  ReadOnlyCollection<ITreeDataBase> TreeCollection { get; }

  /// <summary>
  /// Identifiers of tree entries kept open.
  /// </summary>
  IList<string> IsOpenTreeCollection { get; }
  TreeNode? SelectedItem { get; set; }

  /// <summary>
  ///   Text String On Filter Textbox in the expander
  /// </summary>
  string? FilterText { get; }

  /// <summary>
  ///   Add New Data to collection
  /// </summary>
  /// <param name="element"></param>
  /// <returns></returns>
  ITreeDataBase AddTreeData(ITreeDataBase element);

  /// <summary>
  ///   Change one objet and not rebuild the collection until the
  ///   <see cref="EndEditMode" />
  /// </summary>
  void BeginEditMode();

  /// <summary>
  ///   Rebuild the collection with the changes made when on
  ///   <see cref="BeginEditMode" />
  /// </summary>
  void EndEditMode();
}
/// <summary>
/// A tree record that can be pinned and carries an icon.
/// </summary>
public interface ITreeDataPinElement : ITreeDataBase, INotifyPropertyChanged {
  bool IsPin { get; set; }
  
  bool IsGroup { get; }
  
  public System.Windows.Media.DrawingBrush Image { get; }
}

/// <summary>
/// Base for all IDs for items in the collection
/// </summary>
public interface ITreeDataBase : INotifyPropertyChanged {
  string Id { get; }
  /// <summary>
  /// Null marks a root record.
  /// </summary>
  ITreeDataBase? Parent { get; }

  string Title { get; }

  /// <summary>
  ///   Text to show on TextBlock inside TreeView Template
  /// </summary>
  string Description { get; }
  /// <summary>
  /// Finds the nearest ancestor of type T; null when there is none.
  /// </summary>
  T? FindParent<T>() where T : ITreeDataBase;
}
