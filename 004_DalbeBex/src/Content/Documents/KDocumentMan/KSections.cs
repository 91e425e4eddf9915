/*
 * Holds a document's top-level sections and the flattened list the paginator slices. Adding,
 * clearing or resizing sections is reported to the owning paginator as an invalidation. Style and
 * data context are pushed down to each section's box control. Freezing moves the section list into
 * a shallow clone until the original is defrosted, after which the pages are rebuilt.
 */
using DalbeBex.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.Documents.KDocumentMan
{
    public class KSections : IEnumerable<KSekcja>
    {
        /// <summary>
        /// SectionList holds only top-level sections, while SectionFullList is the flattened list
        /// produced by KSekcja.CreateFullListOfSections on every paginator pass.
        /// </summary>
        private List<KSekcja> SectionList = new List<KSekcja>();
        public List<KSekcja> SectionFullList = new List<KSekcja>();
        private KPaginator _paginator = null;
        /// <summary>
        /// Frozen while _freezer points to the clone that holds the sections; on that clone,
        /// _freezed points back to this instance.
        /// </summary>
        public bool Freezed => _freezer != null;
        KSections _freezer = null;
        KSections _freezed = null;
        private object _sectionBoxDataContext = null;

        protected StyleResourcesType _currentStyleType = StyleResourcesType.Edit;

        public KPaginator Paginator { get => _paginator; }

        public object SectionBoxDataContext
        {
            get => _sectionBoxDataContext;
            set
            {
                if (_sectionBoxDataContext != value)
                {
                    _sectionBoxDataContext = value;
                    UpdateSectionBoxDataContext();
                }
            }
        }

        internal void SetOwnerPaginator(KPaginator paginator)
        {
            // Registering an owner queues a pass right away, so existing sections get paginated.
            _paginator = paginator;
            paginator?.InvalidatePages();
        }

        public void Add(KSekcja section)
        {
            section.SetParent(this);
            SectionList.Add(section);
            _paginator?.InvalidatePages();
        }

        public void Clear()
        {
            if (Freezed)
            {
                // While frozen the sections belong to the clone, so clearing is refused.
                throw (new Exception("KSections::Clear(): Obiekt jest w stanie Freezed, nie można na nim operować!"));
            }
            foreach (var p in SectionList)
            {
                p.SetParent(null);
            }
            SectionList.Clear();
            SectionFullList.Clear();
            _paginator?.InvalidatePages();
        }

        internal void NotifyKSekcjaSizeChanged(bool measureHeightChanged)
        {
            _paginator?.NotifyKSekcjaSizeChanged(measureHeightChanged);
        }

        internal void NotifyKSekcjaChildrenChanged()
        {
            _paginator?.InvalidatePages();
        }

        public void CreateFullListOfSections()
        {
            // The previous count is only a capacity hint; the list is always replaced, not cleared
            // in place.
            var oldCount = SectionFullList?.Count ?? 0;
            SectionFullList = new List<KSekcja>(oldCount);
            KSekcja.CreateFullListOfSections(SectionList, SectionFullList);
        }

        public void CreateBoxControls()
        {
            CreatePages_CreateBoxControls(SectionFullList);
        }

        private void CreatePages_CreateBoxControls(List<KSekcja> fullList)
        {
            // With no StyleDefinition a null resource is passed to every section.
            var styleResource = StyleDefinition?.GetResource(_currentStyleType);
            var countSec = fullList.Count;
            for (var numSekcji = 0; numSekcji < countSec; numSekcji++)
            {
                // KSekcja -> BoxControl
                fullList[numSekcji].CreateBoxControl(styleResource, SectionBoxDataContext);
            }
        }

        private void UpdateSectionBoxDataContext()
        {
            var countSec = SectionFullList.Count;
            for (var numSekcji = 0; numSekcji < countSec; numSekcji++)
            {
                // KSekcja -> BoxControl
                SectionFullList[numSekcji].SetBoxControlDataContext(_sectionBoxDataContext);
            }
        }

        public StyleResources StyleDefinition { get; internal set; } = null;

        public StyleResourcesType CurrentStyleType
        {
            get => _currentStyleType;
            set
            {
                // Without a StyleDefinition the requested type is not stored; otherwise all
                // sections are restyled recursively before the new type is recorded.
                if (_currentStyleType == value)
                {
                    return;
                }
                if (StyleDefinition == null)
                {
                    return;
                }
                var styleResource = StyleDefinition.GetResource(value);
                KSekcja.SetBoxControlStylesRecursively(SectionList, styleResource);
                _currentStyleType = value;
            }
        }

        /// <summary>
        /// The clone takes over the same list instance and becomes parent of every section, leaving
        /// this instance with no list and linked to the clone as frozen.
        /// </summary>
        internal KSections ShallowCloneAndFreeze()
        {
            var myClone = new KSections();
            myClone.StyleDefinition = StyleDefinition;
            myClone._currentStyleType = _currentStyleType;
            myClone._sectionBoxDataContext = _sectionBoxDataContext;

            // Tutaj ustawimy w każdej sekcji oyClone jako SetParent();
            foreach (var p in SectionList)
            {
                p.SetParent(myClone);
            }
            myClone.SectionList = SectionList;
            this.SectionList = null;

            _freezer = myClone;
            myClone._freezed = this;
            return myClone;
        }

        /// <summary>
        /// Takes the list back and re-parents the sections. Copying the clone's style type first
        /// makes the setter see a change and reapply this instance's own style. The clone is then
        /// linked back to this instance and counts as frozen itself. A forced pass with recreate
        /// rebuilds all pages.
        /// </summary>
        private void _defrost()
        {
            SectionList = _freezer.SectionList;
            _freezer.SectionList = null;

            foreach (var p in SectionList)
            {
                p.SetParent(this);
            }
            var tmpstyle = _currentStyleType;
            _currentStyleType = _freezer._currentStyleType;
            CurrentStyleType = tmpstyle;

            _freezer._freezer = this;
            _freezer = null;

            _paginator?.InvalidatePagesForceUpdate(true);
        }

        internal void DefrostOriginal()
        {
            // Called on the clone, which defrosts the instance it was made from.
            _freezed._defrost();
        }

        public IEnumerable<KSekcja> GetListOfSection()
        {
            foreach(var section in SectionList)
            {
                yield return section;
            }
        }

        public IEnumerator<KSekcja> GetEnumerator()
        {
            return SectionList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
