/*
 * Builds a view tree over the flat item list held by the root manager: each node finds its data
 * children by matching Parent, wraps them in child TreeNodes and splits them into a pinned list
 * and an ordinary list. Children are built recursively from the constructor, and each rebuild
 * climbs to the parent so pins surface upward. Expanded state lives in the root's
 * IsOpenTreeCollection, keyed by a dotted Id made from title and description hashes, so it
 * outlives recreated nodes. A non-empty FilterText forces listed children open.
 */
using DalbeBex.Common.Interfaces;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DalbeBex.Collections.Trees
{
    public class TreeNode : BindableBase, ITreeCollection
    {
        private readonly ITreeRootManager _root;
        private readonly ITreeDataBase _node;
        private readonly TreeNode _parent;
        private bool _isRefreshing;
        private bool isExpand;
        /// <summary>
        /// allChildren mirrors the data children in TreeCollection order; pinCollection and
        /// _children are the two views exposed read-only as PinsCollection and Children.
        /// </summary>
        private ObservableCollection<TreeNode> pinCollection = new ObservableCollection<TreeNode>();
        private ObservableCollection<TreeNode> allChildren = new ObservableCollection<TreeNode>();
        private ObservableCollection<TreeNode> _children = new ObservableCollection<TreeNode>();

        public ITreeDataBase Node => _node;

        public bool IsExpand
        {
            get => isExpand;
            set
            {
                if (isExpand == value) { return; }
                SetProperty(ref isExpand, value, IsExpandChanged);
            }
        }

        /// <summary>
        /// Joins PrepareId values from the top down with "."; data that is not a TreeDataBase adds
        /// an empty segment.
        /// </summary>
        internal string Id
        {
            get
            {
                string id = "";
                if (_parent != null)
                    id = _parent.Id + ".";
                if (_node is TreeDataBase node)
                    id += node.PrepareId();
                return id;
            }
        }
        public ReadOnlyObservableCollection<TreeNode> PinsCollection { get; private set; }
        public ReadOnlyObservableCollection<TreeNode> Children { get; }

        public TreeNode(ITreeRootManager manager, ITreeDataBase node, TreeNode parent = null)
        {
            // The wrappers exist before FillChildren because child nodes built while filling call
            // back into this node's RebuildChildrenList.
            PinsCollection = new ReadOnlyObservableCollection<TreeNode>(pinCollection);
            Children = new ReadOnlyObservableCollection<TreeNode>(_children);

            _root = manager;
            _node = node;
            _parent = parent;
            FillChildren();
        }

        void IsExpandChanged()
        {
            // Expanding records the Id in the root's open set without duplicates and refills
            // children; collapsing only removes the Id and keeps the current child nodes.
            if (isExpand)
            {
                if (!_root.IsOpenTreeCollection.Contains(Id))
                    _root.IsOpenTreeCollection.Add(Id);
                FillChildren();
            }
            else
            {
                _root.IsOpenTreeCollection.Remove(Id);
            }
            RaisePropertyChanged("Children");
        }

        void FillChildren()
        {
            // Keeps child nodes in step with the data: wrappers whose data is gone are dropped,
            // existing ones are moved to their data's position and new data gets a new TreeNode,
            // so shown nodes keep their state. Example: data [A, C] with wrappers [A, B] drops B,
            // keeps A at 0 and inserts C at 1.
            var findChildren = _root.TreeCollection.Where(x => x.Parent == Node).ToList();
            foreach (var stale in allChildren.Where(x => !findChildren.Contains(x.Node)).ToList())
                allChildren.Remove(stale);
            foreach (var node in findChildren)
            {
                int position = findChildren.IndexOf(node);
                TreeNode child = allChildren.FirstOrDefault(x => x.Node == node);
                if (child != null)
                {
                    allChildren.Move(allChildren.IndexOf(child), position);
                }
                else
                {
                    TreeNode newNewChild = new TreeNode(_root, node, this);
                    allChildren.Insert(position, newNewChild);
                }
            }
            RebuildChildrenList();
        }

        IEnumerable<ITreeDataBase> GetAllChilds(ITreeDataBase node)
        {
            foreach (var item in _root.TreeCollection.Where(x => x.Parent == node))
            {
                yield return item;
                foreach (var item2 in GetAllChilds(item))
                    yield return item2;
            }
        }

        /// <summary>
        /// Depth first; a pinned item is yielded, and a group item is yielded when pinned but its
        /// descendants are skipped.
        /// </summary>
        public IEnumerable<TreeNode> GetPinsCollection(TreeNode node)
        {
            foreach (var child in node.Children)
            {
                if (child.Node is ITreeDataPinElement pin)
                {
                    if (pin.IsPin)
                        yield return child;
                    if (pin.IsGroup)
                        continue;
                }
                foreach (var item in GetPinsCollection(child))
                    yield return item;
            }
        }

        internal void NodeRaisePropertyChanged()
        {
            FillChildren();
        }

        internal void RebuildChildrenList()
        {
            // Guards re-entry: setting IsExpand below can reach FillChildren and so this method
            // again, which then returns at once.
            if (_isRefreshing) { return; }
            _isRefreshing = true;
            // This local list shadows the pinCollection field, which is reached through
            // this.pinCollection.
            List<TreeNode> pinCollection = new List<TreeNode>();
            if (_root.IsOpenTreeCollection.Contains(Id))
                IsExpand = true;

            foreach (var item in allChildren)
            {
                // Only when the node has children: a group's pins are its pinned descendants
                // outside nested groups, each added once, reusing the wrapper already in the pin
                // list or creating one with this node as parent.
                if (Node is ITreeDataPinElement node && node.IsGroup)
                {
                    foreach (TreeNode item3 in GetPinTreeNodeChildrenToIsGroup(this))
                    {
                        if (pinCollection.Any(x => x.Node == item3.Node))
                            continue;
                        TreeNode findTreeNode = this.pinCollection.FirstOrDefault(x => x.Node == item3.Node);
                        if (findTreeNode != null)
                        {
                            pinCollection.Add(findTreeNode);
                            continue;
                        }
                        pinCollection.Add(new TreeNode(_root, item3.Node, this));
                    }
                    continue;
                }
                if (item.Node is ITreeDataPinElement item2 && item2.IsPin)
                {
                    pinCollection.Add(item);
                    continue;
                }
                // A non-pinned child still joins the pin list when its own pin list is non-empty,
                // letting deeper pins surface here.
                if (item.PinsCollection.Count > 0)
                {
                    pinCollection.Add(item);
                    continue;
                }
            }

            this.pinCollection.Clear();
            this._children.Clear();
            foreach (var item in pinCollection)
            {
                if (!string.IsNullOrWhiteSpace(_root.FilterText))
                    item.IsExpand = true;
                this.pinCollection.Add(item);
            }
            // Children already in the pin list are left out, so the two exposed lists never share
            // an instance.
            foreach (var item in allChildren)
            {
                if (this.pinCollection.Contains(item))
                    continue;
                this._children.Add(item);
                if (!string.IsNullOrWhiteSpace(_root.FilterText))
                    item.IsExpand = true;
            }

            RaisePropertyChanged("PinsCollection");
            RaisePropertyChanged("Children");
            // Rebuilding the parent afterwards lets a change in this node's pins reach every
            // ancestor.
            _parent?.RebuildChildrenList();
            _isRefreshing = false;
        }

        /// <summary>
        /// Collects pinned nodes from both lists of node and recursively below them, skipping each
        /// group node with its subtree.
        /// </summary>
        private List<TreeNode> GetPinTreeNodeChildrenToIsGroup(TreeNode node)
        {
            List<TreeNode> ret = new List<TreeNode>();
            foreach (var item in node.PinsCollection)
            {
                if (item.Node is ITreeDataPinElement itemEl)
                {
                    if (itemEl.IsGroup)
                        continue;
                    if (itemEl.IsPin)
                        ret.Add(item);
                }
                ret.AddRange(GetPinTreeNodeChildrenToIsGroup(item));
            }
            foreach (var item in node.Children)
            {
                if (item.Node is ITreeDataPinElement itemEl)
                {
                    if (itemEl.IsGroup)
                        continue;
                    if (itemEl.IsPin)
                        ret.Add(item);
                }
                ret.AddRange(GetPinTreeNodeChildrenToIsGroup(item));
            }
            return ret;
        }
    }
}
