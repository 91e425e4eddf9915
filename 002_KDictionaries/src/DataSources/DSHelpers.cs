/*
 * Merges a fresh source sequence into an existing list in place, matching entries by an integer
 * id. Existing items whose id appears are updated. Source entries with no match are created and
 * appended. Items whose id is absent from the source are removed. The caller supplies delegates
 * for reading the id, finding, creating and updating items, and a collection-changed event is
 * raised once for each removal and each addition.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace KDictionaries.DataSources
{
    public static class DSHelpers
    {
        /// <summary>
        /// Scalanie przekazanej listy z listą bieżącą.
        /// Aktualizuje tylko te elementy, których wartości ulegly zmianie, a nie całą listę podmienia.
        /// </summary>
        public static void SmartUpdateList<TItem, TSource>(
            IEnumerable<TSource> newList,
            System.Func<TSource, int> idSelector,
            List<TItem> updatedList,
            System.Func<List<TItem>, int, TItem> itemFinder,
            System.Func<int, TItem> itemCreator,
            System.Action<TItem, TSource> itemUpdate,
            object sender, NotifyCollectionChangedEventHandler notifyHandler)
        {
            // Starts as a copy of every current item, and each matched item is struck from it, so
            // what remains are the items missing from newList. Example: current ids [1,2] and new
            // ids [2,3] leave item 1 here.
            var deleteItems = updatedList.ToList();
            var addItems = new List<TItem>();

            foreach (var newItem in newList)
            {
                int id = idSelector(newItem);
                // The lookup searches only updatedList, not addItems, so an id that is new and
                // appears twice in newList yields two created items.
                var updateItem = itemFinder(updatedList, id);
                if (updateItem == null)
                {
                    updateItem = itemCreator(id);
                    addItems.Add(updateItem);
                }
                else
                    deleteItems.Remove(updateItem);

                // The update runs for both freshly created and existing items, so creators only
                // need to set the id.
                itemUpdate(updateItem, newItem);
            }

            if (deleteItems.Count > 0)
            {
                foreach (var child in deleteItems)
                {
                    // The index is taken before removal so the event reports where the item was.
                    var idx = updatedList.IndexOf(child);
                    updatedList.Remove(child);
                    notifyHandler?.Invoke(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, child, idx));
                }
            }

            // Additions run after all removals, so each reported index is the item's final
            // position.
            if (addItems.Count > 0)
            {
                foreach (var child in addItems)
                {
                    updatedList.Add(child);
                    // Count - 1 is the index of the item just appended. In the example above, item
                    // 1 is removed at index 0 and item 3 is then added at index 1.
                    notifyHandler?.Invoke(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, child, updatedList.Count - 1));
                }
            }
        }
    }
}
