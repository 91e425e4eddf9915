/*
 * Checks how sections are laid out onto pages through the page-manipulator interface. Pages is an
 * in-memory page list in which each page gets a rising id when inserted, so the tests can tell a
 * reused page from a new one. PlaceSectionsOnPages is called again and again on the same Pages,
 * each call starting from the previous layout. ComparePagesWithSections tells whether a proposed
 * split matches the current one.
 */
using System.Collections.Generic;
using System.Linq;
using DalbeBex.Content.Documents.KDocumentMan;
using Xunit;

namespace BridaZa.Tests.DalbeBexUI;

public class PagesTests
{
    private class Sec : IPageManipulatorData
    {
        public int ManOldPageIndex { get; set; }
    }

    private class Pages : IPageManipulator<Sec>
    {
        private int _nextId;
        /// <summary>
        /// Each entry pairs the page's id, fixed when it is inserted, with the sections last set on
        /// it. Ids are never reused, so a new id means a new page.
        /// </summary>
        public List<(int Id, List<Sec> Sections)> List = new();
        public List<List<Sec>> PagesWithSections { get; set; }
        public void InsertNewPage(int index) => List.Insert(index, (_nextId++, null));
        /// <summary>
        /// A count of -1 removes every page from the index to the end.
        /// </summary>
        public void RemovePages(int index, int count = -1) => List.RemoveRange(index, count == -1 ? List.Count - index : count);
        /// <summary>
        /// Keeps the page's id and swaps only its sections, so a page the manipulator reuses keeps
        /// its old id.
        /// </summary>
        public void SetSectinos(int pageIndex, List<Sec> sections) => List[pageIndex] = (List[pageIndex].Id, sections);
    }

    [Fact]
    public void PlacingSectionsKeepsPagesThatStillHoldTheirSections()
    {
        var s = Enumerable.Range(0, 6).Select(_ => new Sec()).ToList();
        var pages = new Pages();

        KManipulator<Sec>.PlaceSectionsOnPages(pages, new() { new() { s[0] }, new() { s[1] }, new() { s[2] }, new() { s[3], s[4] } });
        // Starting from no pages, each of the four groups gets a newly inserted page, with ids 0
        // to 3.
        Assert.Equal(new[] { 0, 1, 2, 3 }, pages.List.Select(p => p.Id));

        // Sections 0-3 move to page 1 and 4 to page 2: the old pages 0 and 3 are reused, 1 and 2 go.
        KManipulator<Sec>.PlaceSectionsOnPages(pages, new() { new() { s[0], s[1], s[2], s[3] }, new() { s[4] } });
        Assert.Equal(new[] { 0, 3 }, pages.List.Select(p => p.Id));
        Assert.Same(s[4], pages.List[1].Sections.Single());

        // Section 5 is new: its page is a new one.
        KManipulator<Sec>.PlaceSectionsOnPages(pages, new() { new() { s[1] }, new() { s[5] } });
        // Page 0 is kept for section 1 and page 3 is dropped. Section 5 was never on a page, so
        // page id 4 is inserted for it.
        Assert.Equal(new[] { 0, 4 }, pages.List.Select(p => p.Id));
    }

    [Fact]
    public void SameSplitIsRecognisedSoPagesAreNotRebuilt()
    {
        var a = new Sec();
        var b = new Sec();
        var pages = new Pages();
        KManipulator<Sec>.PlaceSectionsOnPages(pages, new() { new() { a }, new() { b } });

        // Order and grouping both matter: the same sections merged onto one page, or split in the
        // other order, do not match.
        Assert.True(KManipulator<Sec>.ComparePagesWithSections(pages, new() { new() { a }, new() { b } }));
        Assert.False(KManipulator<Sec>.ComparePagesWithSections(pages, new() { new() { a, b } }));
        Assert.False(KManipulator<Sec>.ComparePagesWithSections(pages, new() { new() { b }, new() { a } }));
    }
}
