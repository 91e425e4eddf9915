using System.Collections.Generic;

namespace DalbeBex.Content.Documents.KDocumentMan;

/// <summary>
/// The page host a KPaginator works for: it slices the sections into pages and keeps the page
/// numbers.
/// </summary>
public interface IPagesDivider
{
    SlicerResult CalculateAndSlice(List<KSekcja> sectionList);
    void SetOwnerPaginator(KPaginator paginator);
    void Recreate();
    void UpdatePageNumbers();
}
