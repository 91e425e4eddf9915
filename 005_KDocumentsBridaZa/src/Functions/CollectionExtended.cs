using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace KDocuments.BridaZa.Functions
{
    /// <summary>
    /// Sorts in place with Move calls so bound views see moves instead of a reset.
    /// </summary>
    static class CollectionExtended
    {
        public static void Sort<T>(this ObservableCollection<T> collection, Comparison<T> comparison)
        {
            var sortableList = new List<T>(collection);
            sortableList.Sort(comparison);

            for (int i = 0; i < sortableList.Count; i++)
            {
                // IndexOf finds the first equal item, so duplicate values can be moved more than
                // once.
                collection.Move(collection.IndexOf(sortableList[i]), i);
            }
        }
    }
}
