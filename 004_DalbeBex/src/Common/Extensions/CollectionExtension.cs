using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DalbeBex.Common.Extensions
{
    public static class CollectionExtension
    {
        /// <summary>
        /// Reorders the items in place with Move, so bound views see moves rather than a reset.
        /// Items are located from the current position onwards, matching by Equals.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection, Comparison<T> comparison)
        {
            var sortableList = new List<T>(collection);
            sortableList.Sort(comparison);

            for (int i = 0; i < sortableList.Count; i++)
            {
                T item = sortableList[i];
                int oldIndex = i;
                while (!EqualityComparer<T>.Default.Equals(collection[oldIndex], item))
                    oldIndex++;
                collection.Move(oldIndex, i);
            }
        }
    }
}
