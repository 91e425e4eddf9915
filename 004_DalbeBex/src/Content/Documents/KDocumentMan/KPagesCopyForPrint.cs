/*
 * Builds a separate set of page wrapper elements for printing from a cloned set of sections,
 * acting as both the page divider and the page manipulator for a KPaginator it creates over that
 * clone. Slicing is bounded by the wrapper creator's page width and maximum content height. The
 * IPageManipulator callbacks insert, fill and remove wrappers in PageWrappers, and the paginator's
 * update events are re-raised as OnUpdated.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DalbeBex.Common;

namespace DalbeBex.Content.Documents.KDocumentMan;

public class KPagesCopyForPrint : IPagesDivider, IPageManipulator<KSekcja>
{
    List<List<KSekcja>>? _pagesWithSections;
    public KWrapperCreator WrapperCreatorRef { get; private set; }
    KSectionSlicer _slicer;
    public List<FrameworkElement> PageWrappers { get; private set; }
    KSections _sectionsClone;
    KPaginator _paginator;

    public KPagesCopyForPrint(KWrapperCreator wrapperCreator, KSections sectionsClone)
    {
        WrapperCreatorRef = wrapperCreator;
        PageWrappers = new List<FrameworkElement>();
        _slicer = new KSectionSlicer();
        _sectionsClone = sectionsClone;
        _paginator = new KPaginator(this, _sectionsClone);
        _paginator.OnPagesUpdated += _paginator_OnPagesUpdated;
    }

    private void _paginator_OnPagesUpdated(object? sender, KPaginator.PagesUpdatedEventArgs e)
    {
        OnUpdated?.Invoke(this, e);
    }

    public void DisposeSectionsCopy()
    {
        _sectionsClone.DefrostOriginal();
    }

    public void SetStyle(StyleResourcesType styleType)
    {
        _sectionsClone.CurrentStyleType = styleType;
    }

    public SlicerResult CalculateAndSlice(List<KSekcja> sectionList)
    {
        var size = new Size(WrapperCreatorRef.PageProperties.WrapperWidth, WrapperCreatorRef.GetContentMaxHeight());
        // ForcePages mode is used, with the wrapper width and the creator's maximum content height
        // as the bounds for each page.
        return _slicer.CalculateAndSlice(SlicerMode.ForcePages, sectionList, size);
    }

    public void SetOwnerPaginator(KPaginator paginator)
    {
        _paginator = paginator;
    }

    public void Recreate()
    {
        _pagesWithSections = null;
        // Dropping the stored grouping and all wrappers means a KManipulator placement sees no old
        // pages and inserts a fresh wrapper for every page.
        PageWrappers.Clear();

        _paginator.InvalidatePages();
    }

    public void UpdatePageNumbers()
    {
        for (int i = 0; i < PageWrappers.Count; i++)
        {
            // Numbers are 1-based and carry the total, so the second of five wrappers gets (2, 5).
            WrapperCreatorRef.SetPageNumber(PageWrappers[i], i + 1, PageWrappers.Count);
        }
    }

    public event EventHandler<KPaginator.PagesUpdatedEventArgs>? OnUpdated;

    public List<List<KSekcja>>? PagesWithSections
    {
        get => _pagesWithSections;
        set => _pagesWithSections = value;
    }

    public void RemovePages(int index, int count = -1)
    {
        // A count of -1 removes everything from index to the end, which is how the trailing
        // removal after placement is expressed; when index equals the count, the range is empty.
        PageWrappers.RemoveRange(index, count != -1 ? count : PageWrappers.Count - index);
    }

    public void InsertNewPage(int index)
    {
        PageWrappers.Insert(index, WrapperCreatorRef.CreateWrapper());
    }

    public void SetSectinos(int pageIndex, List<KSekcja> sections)
    {
        WrapperCreatorRef.GetContent(PageWrappers[pageIndex]).SetSections(sections);
    }
}
