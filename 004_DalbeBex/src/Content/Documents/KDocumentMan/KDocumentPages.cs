/*
 * Lays out document pages as a vertical stack and repaginates them when sections change.
 * KPaginator runs the cycle: an invalidation queues one dispatcher call, which rebuilds the flat
 * section list and box controls, asks the pages divider to slice them into pages, then places
 * sections, renumbers pages and raises OnPagesUpdated. KDocumentPages is the divider: it supplies
 * the available content size, creates and removes page controls, and hands each page its sections.
 * IsPagesValid keeps repeated invalidations down to one queued call, and _updatingPages stops a
 * pass from starting while another runs. The paginator must be constructed with both collaborators
 * so each one can report changes back to it.
 */
using DalbeBex.Common;
using DalbeBex.Content.Documents.Primitive;
using DalbeBex.Diagnostic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace DalbeBex.Content.Documents.KDocumentMan
{
    /// <summary>
    /// Each child is a Decorator holding a Border page whose child is a wrapper from
    /// WrapperCreator; the index-based accessors cast along exactly this chain.
    /// </summary>
    public class KDocumentPages : StackPanel, IPagesDivider, IPageManipulator<KSekcja>
    {
        public KWrapperCreator WrapperCreator { get; }

        private List<List<KSekcja>> _pagesWithSections = null;
        private KSectionSlicer _slicer;
        private KPaginator _paginator = null;
        /// <summary>
        /// Starts as Paged; CalculateAndSlice can switch it to Continuous when a section is too
        /// tall for a page.
        /// </summary>
        private SlicerMode _slicerMode = SlicerMode.Paged;
        public SlicerMode SlicerMode
        {
            get => _slicerMode;
            set
            {
                // Page heights depend on the mode, so a real change drops every page and queues
                // repagination; assigning the current value does nothing.
                if (_slicerMode != value)
                {
                    _slicerMode = value;
                    Recreate();
                }
            }
        }
        public KDocumentPages(KWrapperCreator wrapperCreator)
        {
            WrapperCreator = wrapperCreator;
            _slicer = new KSectionSlicer();
        }

        private Decorator CreatePageWithMargin(FrameworkElement pageWrapper, KPageProperties pageProperties)
        {
            Border strona = new ()
            {
                Width = pageProperties.Size.Width,
                Background = Brushes.White,
                Padding = pageProperties.Margin,
                Child = pageWrapper
            };

            // In Continuous mode the page grows with its content and is held only to at least A4
            // height; the other modes fix the height to the page size.
            if (_slicerMode == SlicerMode.Continuous)
            {
                strona.MinHeight = KPageProperties.PageSizeA4.Height;
            }
            else
            {
                strona.Height = pageProperties.Size.Height;
            }

            // The Decorator adds 8 units of space above and below each page.
            return new Decorator
            {
                Child = strona,
                Margin = new Thickness(0, 8, 0, 8)
            };
        }

        public Border GetDocumentPage(int pageIndex)
        {
            var stronaWithMargin = (Decorator)Children[pageIndex];
            return (Border)stronaWithMargin.Child;
        }

        public int PagesCount => Children.Count;

        private KDokumentContentControl GetDocumentPageContent(int pageIndex)
        {
            var strona = (Border)((Decorator)Children[pageIndex]).Child;
            return WrapperCreator.GetContent((FrameworkElement)strona.Child);
        }

        private FrameworkElement GetWrapperFormPage(UIElement stronaWithMargin)
        {
            var strona = (Border)((Decorator)stronaWithMargin).Child;
            return (FrameworkElement)strona.Child;
        }

        public SlicerResult CalculateAndSlice(List<KSekcja> sectionList)
        {
            // Sections are fitted into the wrapper width and into the wrapper height minus the
            // footer height, so content stays above the footer.
            var availableContentSize = new Size(WrapperCreator.PageProperties.WrapperWidth, WrapperCreator.GetContentMaxHeight());
            var sliceResult = _slicer.CalculateAndSlice(_slicerMode, sectionList, availableContentSize);
            // When not dividing sections, the slicer flags a divisible section taller than three
            // quarters of the available height; in Paged mode this switches to Continuous through
            // the setter, which recreates the pages, and marks the result so UpdatePages queues
            // another pass instead of placing pages.
            if (sliceResult.ControlHeightOverPage && SlicerMode == SlicerMode.Paged)
            {
                SlicerMode = SlicerMode.Continuous;
                sliceResult.NeedInvalidateAgain = true;
            }

            return sliceResult;
        }

        public void SetOwnerPaginator(KPaginator paginator)
        {
            _paginator = paginator;
        }

        public void Recreate()
        {
            // Clears the cached layout and every page control, then queues repagination if a
            // paginator owns this panel.
            _pagesWithSections = null;
            Children.Clear();
            _paginator?.InvalidatePages();
        }

        public void UpdatePageNumbers()
        {
            // Numbers are 1-based and each page also gets the total, e.g. three pages show 1/3,
            // 2/3 and 3/3.
            for (int numStrony = 0; numStrony < Children.Count; numStrony++)
            {
                WrapperCreator.SetPageNumber(GetWrapperFormPage(Children[numStrony]), numStrony + 1, Children.Count);
            }
        }

        public List<List<KSekcja>> PagesWithSections
        {
            get => _pagesWithSections;
            set => _pagesWithSections = value;
        }

        public void RemovePages(int index, int count = -1)
        {
            // A count of -1 removes everything from index to the end, e.g. index 2 with 5 pages
            // removes 3.
            Children.RemoveRange(index, count != -1 ? count : Children.Count - index);
        }

        public void InsertNewPage(int index)
        {
            // Each new page gets a fresh wrapper, so the footer creator runs once per inserted
            // page.
            var stronaWithMargin = CreatePageWithMargin(WrapperCreator.CreateWrapper(), WrapperCreator.PageProperties);
            Children.Insert(index, stronaWithMargin);
        }

        public void SetSectinos(int pageIndex, List<KSekcja> sections)
        {
            var kDokumentContentControl = GetDocumentPageContent(pageIndex);

            kDokumentContentControl.SetSections(sections);
        }
    }

    public class KPaginator
    {
        public class PagesUpdatedEventArgs : EventArgs
        {
            /// <summary>
            /// Both raises shown here pass false.
            /// </summary>
            public bool ControlSlaced { get; }
            public PagesUpdatedEventArgs(bool controlSlaced) : base()
            {
                ControlSlaced = controlSlaced;
            }
        }

        public event EventHandler<PagesUpdatedEventArgs> OnPagesUpdated;

        /// <summary>
        /// Set for the duration of UpdatePages so nested or queued passes return early.
        /// </summary>
        private bool _updatingPages = false;
        private List<FrameworkElement> _needPlaceInDocumentConnectedList = null;
        private IPagesDivider _pagesDividerRef;
        private KSections _sectionsRef;

        public const DispatcherPriority DISPATCHERPRIORITY_FOR_INVALIDATE = DispatcherPriority.DataBind;
        public const DispatcherPriority DISPATCHERPRIORITY_FOR_PDF_PRINTING = DispatcherPriority.ContextIdle;

        public bool Freezed
        {
            // A paginator with no sections counts as frozen, so UpdatePages does nothing.
            get => _sectionsRef == null || _sectionsRef.Freezed;
        }

        public KPaginator(IPagesDivider pagesDivider, KSections sections)
        {
            _pagesDividerRef = pagesDivider;
            _sectionsRef = sections;
            // KSections.SetOwnerPaginator already invalidates, which clears IsPagesValid and
            // queues one pass; the InvalidatePages call below then finds the flag cleared and
            // queues nothing more.
            sections.SetOwnerPaginator(this);
            pagesDivider.SetOwnerPaginator(this);
            InvalidatePages();
        }

        public void UpdateNow()
        {
        }

        /// <summary>
        /// Starts true so the first InvalidatePages queues a pass; false means a pass is pending.
        /// </summary>
        public bool IsPagesValid { get; private set; } = true;

        public void UpdatePages(bool forceUpdate = false)
        {
            if (Freezed)
            {
                return;
            }

            if (_updatingPages)
            {
                return;
            }
            _updatingPages = true;

            // The full list and box controls must exist before slicing, because the slicer
            // measures each section's BoxControl.
            _sectionsRef.CreateFullListOfSections();
            _sectionsRef.CreateBoxControls();

            SlicerResult slicing = _pagesDividerRef.CalculateAndSlice(_sectionsRef.SectionFullList);
            // Position changes are registered only for a final layout, one that needs neither
            // another pass nor elements waiting to load.
            if (!slicing.NeedInvalidateAgain && slicing.NeedPlaceInDocumentList == null)
            {
                KSekcja.RegisterChangesPositionOnPage(slicing);
            }

            // Marked valid before placing, so invalidations raised while pages are placed or
            // loaded queue a new pass.
            IsPagesValid = true;

            // Some elements still need to be placed in the document: the provisional layout is
            // shown, and each element's Loaded event will trigger the next pass.
            if (slicing.NeedPlaceInDocumentList != null)
            {
                KSekcja.ValidateKSekcjaPositionInfo(slicing.PagesWithSections);

                KManipulator<KSekcja>.PlaceSectionsOnPages((IPageManipulator<KSekcja>)_pagesDividerRef, slicing.PagesWithSections);

                _pagesDividerRef.UpdatePageNumbers();

                // Uwaga, musimy w takiej sytuacji dopuścić do jak najczęstszego odmierzania
                // i przygotowania do stronicowania z minimalnymi konsekwencjami, dlatego odblokowujemy _updatingPages,
                // przyjmujemy nowe stronicowanie wyjściowe, po załadowaniu tabel czy innych składowych sekcji powiadomimy
                // Paginatora, że ma zaktulanizowć stronicowanie. Notyfikując, że ma różne kłopoty z odmeirzeniem
                // sekcji... W skutek może się pojawić komunikat "Wrozum 389190...", lub wystąpi niepróbny
                // Recary, jeżeli _updatingPages nie będzie odblokowane.
                _updatingPages = false;

                NPID_ConnectToLoadedEvent(slicing.NeedPlaceInDocumentList);

                OnPagesUpdated?.Invoke(this, new PagesUpdatedEventArgs(false));
                return;
            }

            // No elements are pending, so Loaded handlers left from an earlier pass are removed.
            NPID_DisconnectFromLoadedEvent();

            if (slicing.NeedInvalidateAgain)
            {
                // The guard is released first, otherwise the queued BeginInvoke_ValidatePages
                // would return without updating.
                _updatingPages = false;
                InvalidatePages();
                return;
            }

            // Unless forced, an identical layout leaves the pages untouched and raises no event.
            if (!forceUpdate && KManipulator<KSekcja>.ComparePagesWithSections((IPageManipulator<KSekcja>)_pagesDividerRef, slicing.PagesWithSections))
            {
                _updatingPages = false;
                return;
            }

            KSekcja.ValidateKSekcjaPositionInfo(slicing.PagesWithSections);

            KManipulator<KSekcja>.PlaceSectionsOnPages((IPageManipulator<KSekcja>)_pagesDividerRef, slicing.PagesWithSections);

            _pagesDividerRef.UpdatePageNumbers();

            _updatingPages = false;

            OnPagesUpdated?.Invoke(this, new PagesUpdatedEventArgs(false));
        }

        bool _forceUpdateSended = false;
        internal void NotifyKSekcjaSizeChanged(bool measureHeightChanged)
        {
            // Any reported size change simply queues a repagination.
            InvalidatePages();
        }

        public void InvalidatePages()
        {
            // Only the first call after a completed pass queues work, at DataBind priority;
            // further calls before it runs are absorbed.
            if (IsPagesValid)
            {
                IsPagesValid = false;
                Application.Current.Dispatcher.BeginInvoke(DISPATCHERPRIORITY_FOR_INVALIDATE,
                    new Action<bool>(BeginInvoke_ValidatePages), false);
            }
        }

        internal void InvalidatePagesForceUpdate(bool recreate)
        {
            // Works apart from IsPagesValid: _forceUpdateSended limits this to one queued forced
            // pass, and recreate first discards all pages so every page is rebuilt.
            if (!_forceUpdateSended)
            {
                _forceUpdateSended = true;
                IsPagesValid = false;
                if (recreate)
                {
                    _pagesDividerRef.Recreate();
                }

                Application.Current.Dispatcher.BeginInvoke(DISPATCHERPRIORITY_FOR_INVALIDATE,
                    new Action<bool>(BeginInvoke_ValidatePages), true);
            }
        }

        private void BeginInvoke_ValidatePages(bool forceUpdate)
        {
            try
            {
                if (_updatingPages)
                {
                    return;
                }
                // The flag is cleared before updating, so a forced request made during this pass
                // can queue again.
                _forceUpdateSended = false;
                UpdatePages(forceUpdate);
            }
            catch (Exception e)
            {
                // The guard is released so later passes can run after an exception; the error is
                // logged and shown.
                _updatingPages = false;
                LogFile.Report(TraceEventType.Error, e);
                MessageBox.Show(e.Message + "\n" + e.StackTrace, "KPaginator: Internal error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void NPID_ConnectToLoadedEvent(IReadOnlyCollection<FrameworkElement> needPlaceInDocumentList)
        {
            // The list records which elements already carry the handler, so each element is
            // subscribed only once.
            if (_needPlaceInDocumentConnectedList == null)
            {
                _needPlaceInDocumentConnectedList = new List<FrameworkElement>(32);
            }

            foreach (var frmwrkElement in needPlaceInDocumentList)
            {
                if (!_needPlaceInDocumentConnectedList.Contains(frmwrkElement))
                {
                    frmwrkElement.Loaded += NPID_FrameworkElement_Loaded;
                    _needPlaceInDocumentConnectedList.Add(frmwrkElement);
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void NPID_DisconnectFromLoadedEvent()
        {
            if (_needPlaceInDocumentConnectedList != null)
            {
                foreach (var frmwrkElement in _needPlaceInDocumentConnectedList)
                {
                    frmwrkElement.Loaded -= NPID_FrameworkElement_Loaded;
                }

                _needPlaceInDocumentConnectedList = null;
            }
        }

        /// <summary>
        /// The handler fires once per element: it unsubscribes, forgets the element and queues
        /// repagination.
        /// </summary>
        private void NPID_FrameworkElement_Loaded(object sender, RoutedEventArgs e)
        {
            var frmwrkElement = (FrameworkElement)sender;
            frmwrkElement.Loaded -= NPID_FrameworkElement_Loaded;
            _needPlaceInDocumentConnectedList?.Remove(frmwrkElement);
            InvalidatePages();
        }
    }
}
