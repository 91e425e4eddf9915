using System.Collections.Generic;

namespace DalbeBex.Content.Documents.KDocumentMan;

/// <summary>
/// An item placed on pages; KManipulator keeps in it the page it sat on before.
/// </summary>
public interface IPageManipulatorData
{
    int ManOldPageIndex { get; set; }
}

/// <summary>
/// A list of pages that KManipulator brings from one split of items to another with the fewest
/// page insertions and removals.
/// </summary>
public interface IPageManipulator<T> where T : IPageManipulatorData
{
    List<List<T>> PagesWithSections { get; set; }
    void InsertNewPage(int index);
    void RemovePages(int index, int count = -1);
    void SetSectinos(int pageIndex, List<T> sections);
}
