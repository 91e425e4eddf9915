/*
 * Drives KManipulator.PlaceSectionsOnPages with in-memory mocks: numbered sections, pages that
 * only record their sections, and a page container that implements IPageManipulator. One container
 * serves several layouts, so each call starts from the pages the previous call left.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalbeBex.Content.Documents.KDocumentMan {

	public class KDocumentMan_Tests {

		private class Sec_Mock : IPageManipulatorData
		{
			public int _manOldPageIndex;
			public int ManOldPageIndex { get { return _manOldPageIndex; } set { _manOldPageIndex = value; } }
			public int N;
			/// <summary>
			/// N is the section's number, 0 to 5 in the run below, so placements can be told apart
			/// on the pages.
			/// </summary>
			public Sec_Mock(int n)
			{
				N = n;
			}
		}
		private class Page_Mock<T> where T: IPageManipulatorData
		{
			public int InstanceID;
			public List<T> Sections;

			public Page_Mock(int instanceID)
			{
				InstanceID = instanceID;
			}
		}
		private class PagesContener_Mock<T> : IPageManipulator<T> where T : IPageManipulatorData {
			public int LastPageInstanceID = 0;


			public List<Page_Mock<T>> pages = new List<Page_Mock<T>>();

			private List<List<T>> _pagesWithSections;
			public List<List<T>> PagesWithSections { get { return _pagesWithSections; } set { _pagesWithSections = value; } }

			/// <summary>
			/// Each new page gets the next instance ID, so a page kept across calls keeps its ID
			/// while an inserted page gets a fresh one.
			/// </summary>
			public void InsertNewPage(int index) { pages.Insert(index, new Page_Mock<T>(LastPageInstanceID++)); }
			/// <summary>
			/// A count of -1 removes every page from index to the end; with five pages,
			/// RemovePages(2, -1) drops three.
			/// </summary>
			public void RemovePages(int index, int count) { pages.RemoveRange(index, count == -1 ? (pages.Count - index) : count); }
			public void SetSectinos(int pageIndex, List<T> sections) { pages[pageIndex].Sections = sections; }
		}

		public static void PlaceSectionsOnPages() {

			//generate sections
			var sections = Enumerable.Range(0, 6).Select(x => new Sec_Mock(x)).ToList();
			var pagesWithSections = new List<List<Sec_Mock>>();

			var newSec1 = new List<List<Sec_Mock>>() {
				new List<Sec_Mock>(){ sections[0] },
				new List<Sec_Mock>(){ sections[1] },
				new List<Sec_Mock>(){ sections[2] },
				new List<Sec_Mock>(){ sections[3], sections[4] }
			};
			var newSe2 = new List<List<Sec_Mock>>() {
				new List<Sec_Mock>(){ sections[0], sections[1], sections[2], sections[3] },
				new List<Sec_Mock>(){ sections[4]}
			};
			var newSe3 = new List<List<Sec_Mock>>() {
				new List<Sec_Mock>(){ sections[1] },
				new List<Sec_Mock>(){ sections[5] }
			};

			var pagesContener = new PagesContener_Mock<Sec_Mock>();
			// The layouts ask for four pages, then two, then four again, then two holding sections
			// 1 and 5.
			KManipulator<Sec_Mock>.PlaceSectionsOnPages(pagesContener, newSec1);
			KManipulator<Sec_Mock>.PlaceSectionsOnPages(pagesContener, newSe2);
			KManipulator<Sec_Mock>.PlaceSectionsOnPages(pagesContener, newSec1);
			KManipulator<Sec_Mock>.PlaceSectionsOnPages(pagesContener, newSe3);

		}
	}
}
