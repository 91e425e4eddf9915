/*
 * Base for tree data items whose parent, title and description are fixed at construction. Id is a
 * path of hashes: each item hashes "Title&Description" and appends it to its parent's Id after
 * ID_INNER_SEPERATOR, so equal title and description under one parent give equal Ids.
 */
using DalbeBex.Common.Interfaces;
using Prism.Mvvm;

namespace DalbeBex.Collections.Trees
{
    public abstract class TreeDataBase : BindableBase, ITreeDataBase
    {
        private readonly ITreeDataBase _parent;
        private string _title;
        private string _description;

        public static string ID_INNER_SEPERATOR = "-";

        public string Id
        {
            get
            {
                if (Parent != null)
                    return Parent.Id + ID_INNER_SEPERATOR + PrepareId();
                return PrepareId() ?? "";
            }
        }

        public ITreeDataBase Parent => _parent;
        public string Title => _title;
		public string Description => _description;

		public TreeDataBase(string title)
		{
            _title = title;

		}

		public TreeDataBase(string title, string description) : this(title)
		{
            _description = description;
		}

		public TreeDataBase(ITreeDataBase parent, string title, string description = null) : this(title, description)
		{
            _parent = parent;
		}

        internal string PrepareId()
        {
            return PrepareHash(Title + "&" + Description);
        }

        /// <summary>
        /// Two accumulators run in parallel, num over even positions and num2 over odd ones; for
        /// "a&amp;b" num takes 'a' and 'b', num2 takes '&amp;', and the loop breaks at the last
        /// index. Both results are joined as decimal text.
        /// </summary>
        string PrepareHash(string toHash)
        {
            int num = 352654597;
            int num2 = num;
            for (int i = 0; i < toHash.Length; i += 2)
            {
                num = ((num << 5) + num) ^ toHash[i];
                if (i == toHash.Length - 1)
                {
                    break;
                }
                num2 = ((num2 << 5) + num2) ^ toHash[i + 1];
            }
            return num.ToString() + (num2 * 1566083941).ToString();
        }

        /// <summary>
        /// Starts at this item, so it returns itself when already a T; otherwise climbs Parent
        /// links and returns default if nothing matches.
        /// </summary>
        public T FindParent<T>() where T : ITreeDataBase
        {
            for (ITreeDataBase _parent = this; _parent != null; _parent = _parent.Parent)
            {
                if (_parent is T)
                {
                    return (T)_parent;
                }
            }
            return default(T);
        }
    }
}
