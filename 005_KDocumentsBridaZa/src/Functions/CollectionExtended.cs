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
                // Search from i onward so equal items already in place are not moved again.
                int j = i;
                while (!EqualityComparer<T>.Default.Equals(collection[j], sortableList[i])) j++;
                collection.Move(j, i);
            }
        }
    }
}
