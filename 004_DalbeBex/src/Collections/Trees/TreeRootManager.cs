/*
 * Keeps every added tree record, a filtered subset of them, and the root TreeNodes built from that
 * subset. Records enter through AddTreeData. Filtering is queued on the UI dispatcher and refills
 * the filtered collection, whose CollectionChanged handler rebuilds root nodes or refreshes the
 * nodes of affected parents. Pin state flows both ways: an IsPin change on a record is joined into
 * an id string passed to SavePinsList, and OnPinsKeyChanged applies such a string back to the
 * records. While isInEditMode is set, node rebuilds and pin saving are skipped.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using DalbeBex.Common;
using DalbeBex.Common.Interfaces;
using Prism.Mvvm;

namespace DalbeBex.Collections.Trees;

public abstract class TreeRootManager : BindableBase, ITreeRootManager, ITreeCollection {
  /// <summary>
  /// Last filter pass queued on the dispatcher, kept so further requests can be merged into it
  /// while it is still pending.
  /// </summary>
  private DispatcherOperation? _operationDispatcherForApplyFilter;
  protected bool IsPinning = false;
  private bool isInEditMode;
  private TreeNode? selected;
  private string? filter;
  private ReadOnlyCollection<ITreeDataBase> treeCollectionReadOnly;
  /// <summary>
  /// Every added record, whether or not it passes the current filter; pins are searched and saved
  /// from this list.
  /// </summary>
  protected List<ITreeDataBase> treeCollectionAll;
  /// <summary>
  /// Records passing the filter, with their ancestors, in the order added; its changes drive the
  /// root nodes.
  /// </summary>
  private ObservableCollection<ITreeDataBase> treeCollection;
  private ObservableCollection<TreeNode> treeNodes;
  /// <summary>
  /// Ids of pinned records joined by the separator, or null or empty when none are pinned.
  /// </summary>
  protected string? keysForPins;


  protected abstract void RefreshCommandsStatus();

  /// <summary>
  /// Empty collections: records added with AddTreeData pass the filter into TreeCollection, whose
  /// changes rebuild the root nodes shown as Children.
  /// </summary>
  protected TreeRootManager() {
    treeCollectionAll = new List<ITreeDataBase>();
    treeCollection = new ObservableCollection<ITreeDataBase>();
    treeCollection.CollectionChanged += TreeCollection_CollectionChanged;
    treeCollectionReadOnly = new ReadOnlyCollection<ITreeDataBase>(treeCollection);
    treeNodes = new ObservableCollection<TreeNode>();
    Children = new ReadOnlyObservableCollection<TreeNode>(treeNodes);
  }

  /// <inheritdoc />
  public ReadOnlyCollection<ITreeDataBase> TreeCollection {
    get => treeCollectionReadOnly;
    private set {
      if (Equals(treeCollectionReadOnly, value)) return;
      treeCollectionReadOnly = value;
      RaisePropertyChanged();
    }
  }
  /// <inheritdoc cref="ITreeCollection" />
  public ReadOnlyObservableCollection<TreeNode> Children { get; }

  /// <inheritdoc />
  TreeNode? ITreeRootManager.SelectedItem {
    get => selected;
    set {
      if (Equals(selected, value)) return;

      SetProperty(ref selected, value, nameof(ITreeRootManager.SelectedItem));
    }
  }

  IList<string> ITreeRootManager.IsOpenTreeCollection
  {
    get;
  } = new List<string>();
  public string FilterText {
    get => filter;
    set {
      if (string.Equals(filter, value, StringComparison.Ordinal)) return;

      // The change callback queues a new filter pass only when the text really differs under
      // ordinal comparison.
      SetProperty(ref filter, value, ApplyFilter);
    }
  }
  public bool IsInEditMode {
    get => isInEditMode;
    protected set {
      if (isInEditMode == value) return;
      SetProperty(ref isInEditMode, value);
    }
  }

  /// <inheritdoc />
  public ITreeDataBase AddTreeData(ITreeDataBase element) {
    // The record is stored first, so the queued filter pass and the pin reapplication both see it.
    treeCollectionAll.Add(element);

    ApplyFilter();
    OnAddToCollection(element);

    // Reapplies the stored pin ids so a newly added record whose id is listed comes in pinned.
    OnPinsKeyChanged();
    return element;
  }

  /// <inheritdoc />
  public void ClearDocuments() {
    treeCollectionAll.Clear();
    treeCollection.Clear();
  }

  /// <inheritdoc />
  public void BeginEditMode() => isInEditMode = true;

  /// <inheritdoc />
  public void EndEditMode() => isInEditMode = false;

  /// <inheritdoc />
  public virtual void OnAddToCollection(ITreeDataBase element) { }
  private void TreeCollection_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
    var makeRebuild = false;
    var itemsParent = new List<ITreeDataBase>();
    // Removed or added root records (no Parent) force a root rebuild. For nested records only
    // their parents' nodes are refreshed, and the record's PropertyChanged subscription follows
    // its membership.
    if (e.OldItems != null)
      foreach (ITreeDataBase item in e.OldItems) {
        if (item.Parent == null)
          makeRebuild = true;
        else
          itemsParent.Add(item.Parent);
        item.PropertyChanged -= Item_PropertyChanged;
      }

    if (e.NewItems != null)
      foreach (ITreeDataBase item in e.NewItems) {
        if (item.Parent == null)
          makeRebuild = true;
        else
          itemsParent.Add(item.Parent);
        item.PropertyChanged += Item_PropertyChanged;
      }

    // In edit mode the structural changes are recorded but nodes are neither refreshed nor
    // rebuilt.
    if (!isInEditMode) {
      NotifyNodeParent(itemsParent.Distinct());
      if (makeRebuild)
        RebuildChildrenCollection();
    }
  }
  
  /// <summary>
  /// Searches every root tree for each distinct parent, so a parent shown in several places is
  /// refreshed everywhere.
  /// </summary>
  private void NotifyNodeParent(IEnumerable<ITreeDataBase> parents) {
    foreach (var ps in parents)
    foreach (var treeNode in treeNodes)
    foreach (var item in FindNodes(treeNode, ps))
      item.NodeRaisePropertyChanged();
  }
  /// <summary>
  /// Depth-first search over both pinned and child nodes, matching by reference; a record can
  /// appear under several nodes and all matches are returned.
  /// </summary>
  private List<TreeNode> FindNodes(TreeNode treeNode, ITreeDataBase node) {
    var findObj = new List<TreeNode>();
    if (ReferenceEquals(treeNode.Node, node))
      findObj.Add(treeNode);

    foreach (var item in treeNode.PinsCollection)
      findObj.AddRange(FindNodes(item, node));

    foreach (var item in treeNode.Children)
      findObj.AddRange(FindNodes(item, node));

    return findObj;
  }

  public static string ID_LIST_SEPERATOR = ";";

  

  protected void RebuildChildrenCollection() {
    foreach (var item in treeCollection.Where(x => x.Parent == null)) {
      // The target position is never below the last current index. For example, with treeNodes
      // empty and the record at index 0, Max(0, -1) gives 0 and the new node is inserted first.
      var index = Math.Max(treeCollection.IndexOf(item), treeNodes.Count - 1);
      var treeItem = treeNodes.FirstOrDefault(x => x.Node == item);
      if (treeItem != null) {
        var curIndex = treeNodes.IndexOf(treeItem);
        if (curIndex != index) {
          if (index < treeNodes.Count)
            treeNodes.Move(curIndex, index);
          else
            treeNodes.Move(curIndex, treeNodes.Count - 1);
        }
      }
      else {
        var newItem = new TreeNode(this, item);
        if (index > treeNodes.Count)
          treeNodes.Insert(treeNodes.Count, newItem);
        else
          treeNodes.Insert(index, newItem);
      }
    }

    // With a non-blank filter every root node is expanded so matches are visible.
    if (!string.IsNullOrWhiteSpace(FilterText))
      foreach (var item in treeNodes)
        item.IsExpand = true;

    RaisePropertyChanged(nameof(Children));
  }

  private void Item_PropertyChanged(object? sender, PropertyChangedEventArgs e) {
    // Only IsPin changes matter: every node showing the record is refreshed, then the pinned-id
    // list is rebuilt and saved.
    if (e.PropertyName == nameof(ITreeDataPinElement.IsPin))
      if (sender is ITreeDataPinElement element) {
        var itms = FindAllTreeNode(treeNodes, element).ToList();
        foreach (var item in itms)
          item.NodeRaisePropertyChanged();
        PrepareAndSavePinsList();
      }
  }

  private void PrepareAndSavePinsList() {
    // Skipped in edit mode, so pins restored by OnPinsKeyChanged are not written straight back.
    if (isInEditMode == false) {
      var data = new List<string>();
      foreach (var item in treeCollectionAll.Where(x => x is ITreeDataPinElement { IsPin: true })) {
        data.Add(item.Id);
      }

      // Saves every pinned record, including those hidden by the filter, in collection order. For example,
      // records with ids 3 and 7 pinned give "3;7".
      keysForPins = string.Join(";", data);
      SavePinsList(keysForPins);
      RaisePropertyChanged(nameof(keysForPins));
    }
  }

  private IEnumerable<TreeNode> FindAllTreeNode(IEnumerable<TreeNode> obj, ITreeDataPinElement element) {
    foreach (var item in obj) {
      // A node is yielded before its children and pinned nodes are searched recursively.
      if (ReferenceEquals(item.Node, element))
        yield return item;
      foreach (var node in FindAllTreeNode(item.Children, element)) yield return node;
      foreach (var node in FindAllTreeNode(item.PinsCollection, element)) yield return node;
    }
  }


  /// <summary>
  /// Hook receiving the joined pinned ids; the base version discards them.
  /// </summary>
  protected virtual void SavePinsList(string data) { }

  protected virtual string? LoadPinsList() => null;

  protected void OnPinsKeyChanged() {
    // Edit mode is forced on while pins are applied, so the resulting IsPin events do not save the
    // list; the previous mode is restored afterwards.
    var tmp = isInEditMode;
    isInEditMode = true;

    // A null or empty key string unpins every pin-capable record.
    if (keysForPins == null || keysForPins.Length == 0) {
      foreach (var item in treeCollectionAll.Where(x => x is ITreeDataPinElement)) ((ITreeDataPinElement)item).IsPin = false;
    }
    else {
      // For example, "3;7" pins the first records with ids 3 and 7. Unknown ids are ignored, and
      // records not listed keep their current pin state.
      var keys = keysForPins.Split(ID_LIST_SEPERATOR);
      foreach (var key in keys) {
        var item = treeCollectionAll.FirstOrDefault(x => x.Id == key);
        if (item != null && item is ITreeDataPinElement element)
          element.IsPin = true;
      }
    }

    isInEditMode = tmp;
  }

  protected void ApplyFilter() {
    // While a queued pass is still pending, further requests are dropped; that pass reads the
    // current filter when it runs, so later text is still applied.
    if (_operationDispatcherForApplyFilter != null && _operationDispatcherForApplyFilter.Status == DispatcherOperationStatus.Pending) return;
    // With no dispatcher available the call returns null and no pass is queued.
    _operationDispatcherForApplyFilter = GetUIDispatcher()?.BeginInvoke(() => { ApplyFilterDispatcher(); }, DispatcherPriority.Normal);
  }

  /// <summary>
  /// Defaults to the running Application's dispatcher, or null when there is none; subclasses can
  /// supply another.
  /// </summary>
  protected virtual Dispatcher? GetUIDispatcher() => Application.Current?.Dispatcher;

  private void ApplyFilterDispatcher() {
    // Both collections are rebuilt from scratch on every pass.
    treeCollection.Clear();
    treeNodes.Clear();

    if (!string.IsNullOrWhiteSpace(filter)) {
      // Words are separated by spaces and a record matches if its Title contains any word,
      // ignoring case. For example, "ab cd" matches the title "xABy".
      var filters = filter.Split(' ',StringSplitOptions.RemoveEmptyEntries);
      foreach (var item in treeCollectionAll.Where(x => filters.Any(y => x.Title != null && x.Title.Contains(y, StringComparison.OrdinalIgnoreCase))).ToList())
        AddParent(item);
    }
    else {
      treeCollection.AddRange(treeCollectionAll);
    }

    // Walks backwards so RemoveAt does not shift indexes not yet visited; root nodes with neither
    // children nor pinned nodes are removed.
    var count = treeNodes.Count - 1;
    for (var i = count; i >= 0; i--) {
      if (treeNodes[i].Children.Count <= 0 && treeNodes[i].PinsCollection.Count <= 0)
        treeNodes.RemoveAt(i);
    }

    RefreshCommandsStatus();
  }

  /// <summary>
  /// Adds ancestors before the record, so a parent always precedes its children. Recursion stops at
  /// a null parent or at a record already present, so shared ancestors are added once. For example,
  /// C under B under root A adds A, B, C.
  /// </summary>
  private void AddParent(ITreeDataBase? db) {
    if (db == null) return;
    if (treeCollection.Contains(db)) return;

    AddParent(db.Parent);
    treeCollection.Add(db);
  }
}
