/*
 * Reconciles the pages held by an IPageManipulator with a new grouping of items into pages. Old
 * pages whose items reappear in order are reused, pages are inserted for the rest, and skipped or
 * trailing old pages are removed. The public PlaceSectionsOnPages stores the new grouping as
 * PagesWithSections afterward, so each call diffs against the previous one.
 * ComparePagesWithSections tells whether a new grouping matches the stored one item by item, by
 * reference.
 */
using System.Collections.Generic;
namespace DalbeBex.Content.Documents.KDocumentMan;

public static class KManipulator<T> where T : IPageManipulatorData
{
    public static void PlaceSectionsOnPages(IPageManipulator<T> manipulator, List<List<T>> newPages)
    {
        PlaceSectionsOnPages(manipulator, manipulator.PagesWithSections, newPages);

        manipulator.PagesWithSections = newPages;

    }
    public static bool ComparePagesWithSections(IPageManipulator<T> manipulator, List<List<T>> newPages)
    {
        return ComparePagesWithSections(manipulator.PagesWithSections, newPages);
    }

    internal static void PlaceSectionsOnPages(IPageManipulator<T> manipulator, List<List<T>> oldPages, List<List<T>> newPages)
    {
        //initialize new oldPageIndex, useful for comparing with new pages
        for (int i = 0; i < newPages.Count; i++)
        {
            var section = newPages[i];
            for (int j = 0; j < section.Count; j++)
            {
                var item = section[j];
                item.ManOldPageIndex = -1;
            }
        }
        //initialize old pages
        if (oldPages != null)
        {
            // This runs after the reset, so an item present in both groupings ends up with its old
            // page index, while items only in the new grouping keep -1.
            for (int i = 0; i < oldPages.Count; i++)
            {
                var section = oldPages[i];
                for (int j = 0; j < section.Count; j++)
                {
                    var item = section[j];
                    item.ManOldPageIndex = i;
                }
            }
        }

        var indexes = new int[newPages.Count];
        var oldIndex = -1;
        // Each new page maps to the old page of its first item whose old index exceeds the last
        // matched one, so matches stay strictly increasing and old pages are reused in order; a
        // page with no such item gets -1.
        for (int i = 0; i < newPages.Count; i++)
        {
            var section = newPages[i];
            indexes[i] = -1;

            for (int j = 0; j < section.Count; j++)
            {
                var item = section[j];
                if (indexes[i] == -1 && item.ManOldPageIndex != -1 && oldIndex < item.ManOldPageIndex)
                {
                    oldIndex = indexes[i] = item.ManOldPageIndex;
                }
            }
        }

        // pageIndex is the next unconsumed old page and pageModify is the net count of pages
        // inserted minus removed, so pageIndex + pageModify is that old page's current position.
        // Example: old [A],[B],[C] and new [A],[C] give indexes [0,2]; at i=1, RemovePages(1,1)
        // drops B's page and pageModify becomes -1; the final RemovePages(3-1) then removes
        // nothing.
        var pageIndex = 0;
        var pageModify = 0;

        for (int i = 0; i < newPages.Count; i++)
        {
            var oldPageIndex = indexes[i];
            if (oldPageIndex != -1)
            {
                if (pageIndex < oldPageIndex)
                {
                    var len = oldPageIndex - pageIndex;
                    //remove old pages that dont exist anymore
                    //the function param is a 'newIndex' because it happens in a splice, these are the pages that are surely no more needed
                    manipulator.RemovePages(pageIndex + pageModify, len);
                    pageModify -= len;
                }
                pageIndex = oldPageIndex + 1;
            }
            else
            {
                // The new page goes at i, its position in the new grouping, and pageModify grows
                // so later old positions shift by one.
                manipulator.InsertNewPage(i);
                pageModify++;
            }
            manipulator.SetSectinos(i, newPages[i]);
        }
        //remove the remaining pages
        manipulator.RemovePages(pageIndex + pageModify);
    }

    internal static bool ComparePagesWithSections(List<List<T>> oldPages, List<List<T>> newPages)
    {
        // A null grouping on either side gives false, even when both are null.
        if (oldPages == null || newPages == null || oldPages.Count != newPages.Count)
        {
            return false;
        }

        for (int i = 0; i < newPages.Count; i++)
        {
            var oldSection = oldPages[i];
            var newSection = newPages[i];

            if (oldSection.Count != newSection.Count)
            {
                return false;
            }

            for (int j = 0; j < oldSection.Count; j++)
            {
                // Items are compared by reference, so equal but distinct objects count as a
                // change.
                if ((object)oldSection[j] != (object)newSection[j])
                {
                    return false;
                }
            }
        }

        return true;
    }
}
