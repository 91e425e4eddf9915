/*
 * Wraps each element placed in a paged document in a KSekcja. The element's Tag string sets the
 * page options: start a new page, connect to neighbours, automatic borders and margins, and star
 * height. Its KSekcjaBoxControl measures it and reports height changes to the owning KSections
 * list. After a slicing pass, RegisterChangesPositionOnPage records where each section landed
 * (first, last, star page), and ValidateKSekcjaPositionInfo then applies borders, margins and tag
 * markers to the boxes. Sections form a tree: an IKMultiControl parent element supplies child
 * sections, and its changes, like size or visibility changes, go up to the KSections list through
 * NotifyMeasureChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using DalbeBex.Content.Documents.KDocumentMan;
using DalbeBex.Element.Controls.Box;

namespace DalbeBex.Content.Documents
{
    /// <summary>
    /// Box around one section's element; it keeps the section's content height in MeasureHeight and
    /// tells the section when that height changes.
    /// </summary>
    internal class KSekcjaBoxControl : ControlBox
    {
        public string sekcjaName;

        /// <summary>
        /// Back-link used to report measured height changes; while it is null nothing is reported.
        /// </summary>
        internal KSekcja _parentSection;

        public KSekcjaBoxControl(KSekcja parentSection)
        {
            _parentSection = parentSection;
        }

        /// <summary>
        /// Returns the base measure unchanged and adjusts only the stored MeasureHeight. The top
        /// and bottom borders are subtracted, so the stored height leaves out the borders that
        /// ForceValidatePositionInfo switches with the page position.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size sz;
            double measureHeight;
            if (double.IsPositiveInfinity(availableSize.Height))
            {
                sz = base.MeasureOverride(availableSize);
                measureHeight = sz.Height;
            }
            else
            {
                sz = base.MeasureOverride(new Size(availableSize.Width, availableSize.Height));
                measureHeight = sz.Height;
            }

            if (BorderThickness.Top != 0.0)
                measureHeight -= BorderThickness.Top;
            if (BorderThickness.Bottom != 0.0)
                measureHeight -= BorderThickness.Bottom;

            // A small shrink is ignored: with MeasureHeight 100, a new height of 96 keeps 100
            // (within MAX_REDUCE_HEIGHT_WHEN_POSITION_CHANGED), while 90 is stored; growth is
            // always stored.
            if (MeasureHeight > measureHeight && measureHeight >= MeasureHeight - KSekcja.MAX_REDUCE_HEIGHT_WHEN_POSITION_CHANGED)
            {
                // chwilę potrzebuje by obniżyć wysokość
                measureHeight = MeasureHeight;
            }
            // A real change is stored and reported to the section's KSections list as a size
            // change, not as a children change.
            if (Math.Abs(MeasureHeight - measureHeight) > 1e-12)
            {
                MeasureHeight = measureHeight;
                _parentSection?.NotifyMeasureChanged(false);
            }

            return sz;
        }

        /// <summary>
        /// The box is arranged at least MeasureHeight tall, so a shrink held back while measuring
        /// also holds in layout.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (MeasureHeight > finalSize.Height)
                finalSize = new Size(finalSize.Width, MeasureHeight);

            return base.ArrangeOverride(finalSize);
        }
    }
    /// <summary>
    /// Where a section landed after slicing; set by RegisterChangesPositionOnPage and compared
    /// field by field to detect a change.
    /// </summary>
    public struct KSekcjaPositionInfo
    {
        public bool FirstOnPage;
        public bool LastOnPage;
        public bool StarOnPage;

        /// <summary>
        /// Markers that ChangeTagByPositionInfo adds to or removes from the element's Tag when
        /// OptionsUpdateTag is set.
        /// </summary>
        public const string FirstOnPageTagParam = "$First";
        public const string LastOnPageTagParam = "$Last";
        public const string StarOnPageTagParam = "$Star";

        public KSekcjaPositionInfo(bool firstOnPage, bool lastOnPage, bool starOnPage)
        {
            FirstOnPage = firstOnPage;
            LastOnPage = lastOnPage;
            StarOnPage = starOnPage;
        }
        public void Set(bool firstOnPage, bool lastOnPage, bool starOnPage)
        {
            FirstOnPage = firstOnPage;
            LastOnPage = lastOnPage;
            StarOnPage = starOnPage;
        }
    }
    public class KSekcja : INotifyPropertyChanged, IPageManipulatorData
    {
        /// <summary>
        /// With interpretTag false the element is kept but its Tag is not read, so every option
        /// keeps its default.
        /// </summary>
        public KSekcja(FrameworkElement controlElement = null, bool interpretTag = true)
        {
            if (interpretTag)
                SetControlElementIntTag(controlElement);
            else
                _controlElement = controlElement;
        }

        /// <summary>
        /// Name of a placeholder section with no element: the area (a border of that name) the
        /// profile fills in itself.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Reads options from the Tag string by substring match and only ever switches them on; a
        /// word missing from the tag leaves that option as it was, and an element without a string
        /// Tag sets no options.
        /// </summary>
        public void SetControlElementIntTag(FrameworkElement controlElement)
        {
            _controlElement = controlElement;

            if (controlElement != null)
            {
                string tag = controlElement.Tag as string;

                if (tag != null)
                {
                    if (tag.Contains("StartNewPage"))
                        OptionsStartNewPage = true;

                    // ConnectNextStrong is checked first because the text ConnectNext also matches
                    // it.
                    if (tag.Contains("ConnectNextStrong"))
                        OptionsConnectNextStrong = true;
                    else if (tag.Contains("ConnectNext"))
                        OptionsConnectNext = true;

                    if (tag.Contains("ConnectPrev"))
                        OptionsConnectPrev = true;

                    double dval;
                    if (TagExtensionCoder.GetTagParamValue(tag, "AutoTopBorder", out dval))
                        OptionsAutoTopBorder = dval;
                    // AlwaysAutoBottomBorder is tried before AutoBottomBorder and also keeps the
                    // bottom border on pages that hold a star section.
                    if (TagExtensionCoder.GetTagParamValue(tag, "AlwaysAutoBottomBorder", out dval))
                    {
                        OptionsAutoBottomBorder = dval;
                        HideBBWhenStarOnPage = false;
                    }
                    else if (TagExtensionCoder.GetTagParamValue(tag, "AutoBottomBorder", out dval))
                        OptionsAutoBottomBorder = dval;

                    if (TagExtensionCoder.GetTagParamValue(tag, "AutoTopMargin", out dval))
                        OptionsAutoTopMargin = dval;
                    if (TagExtensionCoder.GetTagParamValue(tag, "AutoBottomMargin", out dval))
                        OptionsAutoBottomMargin = dval;

                    // Tag "StarHeight(1)" gives OptionsStarHeight 1; a bare StretchHeight gives
                    // the same 1.0 through OptionsStretchHeight.
                    if (TagExtensionCoder.GetTagParamValue(tag, "StarHeight", out dval))
                    {
                        OptionsStarHeight = dval;
                    }
                    else if (tag.Contains("StretchHeight"))
                        OptionsStretchHeight = true;
                }

            }
        }

        internal KSekcjaBoxControl BoxControl
        {
            get { return _boxControl; }
            private set
            {
                if (Equals(_boxControl, value))
                    return;
                _boxControl = value;

                RaisePropertyChanged("BoxControl");
            }
        }
        public FrameworkElement ControlElement { get { return _controlElement; } }
        /// <summary>
        /// Created on first read, which raises Children and HasChildren changes; HasChildren checks
        /// without creating the list.
        /// </summary>
        public List<KSekcja> Children { get { return _childrenKSekcje ?? (_childrenKSekcje = new List<KSekcja>()); } }
        public bool HasChildren { get { return _childrenKSekcje != null && _childrenKSekcje.Count != 0; } }

        /// <summary>
        /// need: set maxHeightOnPage to all KSekcjaControls! otherwise can be infitity result
        ///
        /// FrameworkElement needs be or KSekcjaGroupControl or IMultiControl for "splited"
        /// if ControlElement dont have connection with KSekcja (internal add) - user need update KSekcja manualy in control function "setcontrolheight"
        /// because HEURISTIC CANNOT OPERATE WHEN HAVE BIG ERROR IN CALCULATION PARAMETERS!!!!
        ///
        /// OPTIONS OF CONNECTION are defined in ControlElement.Tag property. !!!!!! + its correspondings booleans
        /// ===================================================================
        ///
        /// </summary>
        public bool OptionsStartNewPage;

        public bool OptionsConnectNext
        {
            get { return _optionsConnectNext > 0; }
            set
            {
                _optionsConnectNext = 1;
                RaisePropertyChanged("OptionsConnectNextStrong");
                RaisePropertyChanged("OptionsConnectNext");
            }
        }
        public bool OptionsConnectNextStrong
        {
            get { return _optionsConnectNext == 2; }
            set
            {
                if (OptionsConnectNextStrong == value)
                    return;

                _optionsConnectNext = 2;

                RaisePropertyChanged("OptionsConnectNextStrong");
            }
        }

        public bool OptionsConnectPrev;

        public double OptionsAutoTopBorder;
        public double OptionsAutoBottomBorder;

        public double OptionsAutoTopMargin;
        public double OptionsAutoBottomMargin;

        /// <summary>
        /// DEPRECATED. -1 = not stretch height !
        /// </summary>
        [Obsolete("OptionsStretchHeight has been deprecated. Use OptionsStarHeight or Tag=\"StarHeight(1)\"")]
        public bool OptionsStretchHeight
        {
            // A star height counts from 0 up and -1 means none; setting true keeps an existing
            // star height or else uses 1.0, and setting false gives -1.
            get { return OptionsStarHeight >= 0.0; }
            set
            {
                if (OptionsStretchHeight == value)
                    return;
                OptionsStarHeight = value ? (OptionsStarHeight >= 0.0 ? OptionsStarHeight : 1.0) : -1;

                RaisePropertyChanged("OptionsStretchHeight");
            }
        }

        /// <summary>
        /// By default -1. is star height.
        /// Use OptionsStarHeight = X to accept star height.
        /// </summary>
        public double OptionsStarHeight = -1.0;

        /// <summary>
        /// When set, each ForceValidatePositionInfo writes the $First, $Last and $Star markers into
        /// the element's Tag.
        /// </summary>
        public bool OptionsUpdateTag;

        public KSekcjaPositionInfo PositionInfo
        {
            get { return _positionInfo; }
            private set
            {
                // Default struct equality compares the three flags, so an equal position raises
                // nothing.
                if (EqualityComparer<KSekcjaPositionInfo>.Default.Equals(_positionInfo, value))
                    return;
                _positionInfo = value;

                RaisePropertyChanged("PositionInfo");
            }
        }

        /// <summary>
        /// False after PositionOnPageUpdated records a new position; ForceValidatePositionInfo sets
        /// it true once the box matches that position.
        /// </summary>
        public bool IsPositionInfoValid;
        /// <summary>
        /// True drops the bottom auto border of the last section on a page that holds a star
        /// section; AlwaysAutoBottomBorder in the tag clears it.
        /// </summary>
        public bool HideBBWhenStarOnPage = true;
        public bool NotCheckWhenStarOnPage;

        /// <summary>
        /// Raised by ForceValidatePositionInfo after the borders, margins and tag have been set for
        /// the new position.
        /// </summary>
        public event Action<KSekcja, KSekcjaPositionInfo> PagePositionChangedEvent;

        /// <summary>
        /// The page this section must start on or after, counted from 1; 0 lets it go anywhere
        /// (KSekcjaNewPageBeforeEnums).
        /// </summary>
        public int OptionsNewPageBefore;

        /// <summary>
        /// A hidden section rides along on the current page without taking height.
        /// </summary>
        public bool HiddenAndCollapsed
        {
            get { return _hiddenAndCollapsed; }
            set
            {
                if (_hiddenAndCollapsed == value)
                    return;
                _hiddenAndCollapsed = value;
                // A box created later gets collapsed in CreateBoxControl instead.
                if (BoxControl != null)
                    BoxControl.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("HiddenAndCollapsed");
                // Reported through NotifyMeasureChanged(true) as a children change of the
                // KSections list, not as a size change.
                NotifyMeasureChanged(true);
            }
        }

        public int Children_Count { get { return _childrenKSekcje == null ? 0 : _childrenKSekcje.Count; } }
        public KSekcja Children_GetAt(int index) { return Children[index]; }

        /// <summary>
        /// The child joins this section's KSections list through its own field only, and that list
        /// is told its children changed.
        /// </summary>
        public void Children_Add(KSekcja child)
        {
            child._parentSections = _parentSections;
            Children.Add(child);
            _parentSections?.NotifyKSekcjaChildrenChanged();
        }

        /// <summary>
        /// Does nothing and raises nothing when no children list was ever created.
        /// </summary>
        public void Children_Clear()
        {
            if (_childrenKSekcje == null)
                return;
            _childrenKSekcje.Clear();
            _parentSections?.NotifyKSekcjaChildrenChanged();
        }

        int IPageManipulatorData.ManOldPageIndex { get; set; }

        /// <summary>
        /// The sections list this section (and its children) belongs to; null detaches it.
        /// </summary>
        internal void SetParent(KSections parent)
        {
            // Children follow recursively, so a whole subtree moves between lists at once.
            _parentSections = parent;
            if (_childrenKSekcje != null)
                foreach (var child in _childrenKSekcje)
                    child.SetParent(parent);
        }

        /// <summary>
        /// True reports a children change and false a size change; a detached section reports
        /// nothing.
        /// </summary>
        internal void NotifyMeasureChanged(bool childrenChanged)
        {
            if (childrenChanged)
                _parentSections?.NotifyKSekcjaChildrenChanged();
            else
                _parentSections?.NotifyKSekcjaSizeChanged(true);
        }

        /// <summary>
        /// Wraps ControlElement in its box once; later calls only refresh style and data context.
        /// A section without a control element gets no box and is not laid out.
        /// </summary>
        internal void CreateBoxControl(ResourceDictionary styleResource, object dataContext)
        {
            if (ControlElement == null)
                return;
            if (BoxControl == null)
            {
                var box = new KSekcjaBoxControl(this);
                BoxControl = box;
                // The element is taken from any current parent first, since a WPF element can have
                // only one parent.
                WPFCommonFunctions.RemoveFromParent(ControlElement);
                box.Child = ControlElement;
                // The hidden state is copied here because HiddenAndCollapsed only touches a box
                // that already exists.
                if (HiddenAndCollapsed)
                    box.Visibility = Visibility.Collapsed;
            }
            SetBoxControlStyle(styleResource);
            SetBoxControlDataContext(dataContext);
        }

        internal void SetBoxControlDataContext(object dataContext)
        {
            if (BoxControl != null && dataContext != null)
                BoxControl.DataContext = dataContext;
        }

        /// <summary>
        /// Replaces every merged dictionary of the box with the given one, but only when it is not
        /// already merged; a null style leaves the box as it is.
        /// </summary>
        private void SetBoxControlStyle(ResourceDictionary styleResource)
        {
            if (BoxControl == null || styleResource == null)
                return;
            if (!BoxControl.Resources.MergedDictionaries.Contains(styleResource))
            {
                BoxControl.Resources.MergedDictionaries.Clear();
                BoxControl.Resources.MergedDictionaries.Add(styleResource);
            }
        }

        internal static void SetBoxControlStylesRecursively(List<KSekcja> sections, ResourceDictionary styleResource)
        {
            if (sections == null)
                return;
            foreach (var section in sections)
            {
                section.SetBoxControlStyle(styleResource);
                if (section.HasChildren)
                    SetBoxControlStylesRecursively(section.Children, styleResource);
            }
        }

        /// <summary>
        /// Each section is listed before its children, depth first, so a container (e.g. a table)
        /// comes right before its rows.
        /// </summary>
        internal static void CreateFullListOfSections(List<KSekcja> sections, List<KSekcja> fullList)
        {
            // Example: [A with children a1 and a2, B] gives A, a1, a2, B.
            if (sections == null)
                return;
            foreach (var section in sections)
            {
                fullList.Add(section);
                if (section.HasChildren)
                    CreateFullListOfSections(section.Children, fullList);
            }
        }

        /// <summary>
        /// Records for every placed section whether it is first or last on its page and whether its
        /// page holds a star section; the boxes follow in ValidateKSekcjaPositionInfo.
        /// </summary>
        internal static void RegisterChangesPositionOnPage(SlicerResult slicing)
        {
            var pages = slicing.PagesWithSections;
            if (pages == null)
                return;
            for (int page = 0; page < pages.Count; page++)
            {
                var sections = pages[page];
                // A missing or too-short StarOnPageList counts as no star section on that page.
                bool starOnPage = slicing.StarOnPageList != null && page < slicing.StarOnPageList.Count && slicing.StarOnPageList[page];
                // First and last skip hidden sections: the page [hidden H, A, B, hidden H2] makes
                // A first and B last, and H and H2 neither; an all-hidden page has no first or
                // last.
                int first = sections.FindIndex(x => !x.HiddenAndCollapsed);
                int last = sections.FindLastIndex(x => !x.HiddenAndCollapsed);
                for (int i = 0; i < sections.Count; i++)
                    sections[i].PositionOnPageUpdated(new KSekcjaPositionInfo(i == first, i == last, starOnPage));
            }
        }

        /// <summary>
        /// Applies only changed positions, and only to sections with a box; a section without a box
        /// stays invalid until it has one.
        /// </summary>
        internal static void ValidateKSekcjaPositionInfo(List<List<KSekcja>> pagesWithSections)
        {
            foreach (var sections in pagesWithSections)
                foreach (var section in sections)
                    if (!section.IsPositionInfoValid && section.BoxControl != null)
                        section.ForceValidatePositionInfo();
        }

        #region PRIVATE

        /// <summary>
        /// Setting it raises Children and HasChildren changes; both the lazy Children getter and
        /// _addChildrenFromIKMultiControl set it.
        /// </summary>
        private List<KSekcja> _childrenKSekcje { get { return __childrenKSekcje; }
            set
            {
                if (Equals(__childrenKSekcje, value))
                    return;
                __childrenKSekcje = value;

                RaisePropertyChanged("Children");
                RaisePropertyChanged("HasChildren");

                RaisePropertyChanged("_childrenKSekcje");
            }
        }

        #region properties

        KSekcjaBoxControl _boxControl;
        internal KSections _parentSections;
        bool _hiddenAndCollapsed;
        FrameworkElement _controlElement;
        /// <summary>
        /// 0 means no link, 1 ConnectNext, 2 ConnectNextStrong; OptionsConnectNext reads true for
        /// both 1 and 2.
        /// </summary>
        int _optionsConnectNext;
        KSekcjaPositionInfo _positionInfo;
        List<KSekcja> __childrenKSekcje;

        #endregion

        /// <summary>
        /// How far a measured height may drop without being stored; see
        /// KSekcjaBoxControl.MeasureOverride.
        /// </summary>
        internal const int MAX_REDUCE_HEIGHT_WHEN_POSITION_CHANGED = 6;

        internal void PositionOnPageUpdated(KSekcjaPositionInfo positionInfo)
        {
            // Only a real change marks the info invalid, so ValidateKSekcjaPositionInfo skips
            // sections that did not move.
            if (!PositionInfo.Equals(positionInfo))
            {
                IsPositionInfoValid = false;
                PositionInfo = positionInfo;
            }
        }

        internal void ForceValidatePositionInfo()
        {
            // Needs a box. Auto borders sit only at page edges: the top border on the first
            // section, the bottom border on the last unless HideBBWhenStarOnPage is set and the
            // page holds a star section. The left and right sides keep their values.
            double topBorder = PositionInfo.FirstOnPage ? OptionsAutoTopBorder : 0.0;
            double bottomBorder = PositionInfo.LastOnPage && (!HideBBWhenStarOnPage || !PositionInfo.StarOnPage) ? OptionsAutoBottomBorder : 0.0;
            if (BoxControl.BorderThickness.Top != topBorder || BoxControl.BorderThickness.Bottom != bottomBorder)
                BoxControl.BorderThickness = new Thickness(BoxControl.BorderThickness.Left, topBorder,
                    BoxControl.BorderThickness.Right, bottomBorder);

            // Auto margins are the opposite and appear only between sections: with
            // OptionsAutoTopMargin 5, a section first on its page gets a top margin of 0 and any
            // later one gets 5.
            double topMargin = PositionInfo.FirstOnPage ? 0.0 : OptionsAutoTopMargin;
            double bottomMargin = PositionInfo.LastOnPage ? 0.0 : OptionsAutoBottomMargin;
            if (BoxControl.Margin.Top != topMargin || BoxControl.Margin.Bottom != bottomMargin)
                BoxControl.Margin = new Thickness(BoxControl.Margin.Left, topMargin,
                    BoxControl.Margin.Right, bottomMargin);

            if (OptionsUpdateTag)
                ChangeTagByPositionInfo();

            if (PagePositionChangedEvent != null)
                PagePositionChangedEvent(this, PositionInfo);

            IsPositionInfoValid = true;
        }

        private void ChangeTagByPositionInfo()
        {
            bool changed = false;

            if (ControlElement.Tag == null)
                return;

            // Any Tag is turned into a string here and, if a marker changed, written back as a
            // string.
            string tag = ControlElement.Tag.ToString();

            // The non-short-circuit | updates all three markers even after the first one has
            // changed the tag.
            if (changed |= TagExtensionCoder.SetTagParamExistance(ref tag, KSekcjaPositionInfo.FirstOnPageTagParam, PositionInfo.FirstOnPage)
                |
                        TagExtensionCoder.SetTagParamExistance(ref tag, KSekcjaPositionInfo.LastOnPageTagParam, PositionInfo.LastOnPage)
                        |
                        TagExtensionCoder.SetTagParamExistance(ref tag, KSekcjaPositionInfo.StarOnPageTagParam, PositionInfo.StarOnPage))
                ControlElement.Tag = tag;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Passes the height left on the current page and a next page's height to an IKMultiControl
        /// element; other elements are left alone.
        /// </summary>
        internal void _sekcjaDoesNotFitOnPage(double remainWH, double nextWH)
        {
            var ikmc = ControlElement as IKMultiControl;
            if (ikmc != null)
                ikmc.SetControlHeight(remainWH, nextWH);
        }

        /// <summary>
        /// A parent IKMultiControl also supplies child sections and is listened to for changes; the
        /// control is first told a full page for both the current and the next page.
        /// </summary>
        internal void _setBoxControl(KSekcjaBoxControl boxControl, double maxHeightOnPage)
        {
            BoxControl = boxControl;

            var ikmc = ControlElement as IKMultiControl;
            if (ikmc != null)
            {
                if (ikmc.IsParent)
                {
                    _addChildrenFromIKMultiControl(ikmc);
                    ikmc.ChildrenCollectionChanged += IKMultiControl_ChildrenCollectionChanged;
                }

                ikmc.SetControlHeight(maxHeightOnPage, maxHeightOnPage);
            }
        }

        private void _addChildrenFromIKMultiControl(IKMultiControl ikmc)
        {
            var childs = ikmc.GetChildrenCollection();
            if (childs.Count > 0)
            {
                var childCollection = new List<KSekcja>();
                int childIndex = 0;
                foreach (var child in childs)
                {
                    // An old child is reused only when it has the same element at the same index:
                    // old [e1, e2, e3] and new [e1, e3] reuse e1 and make a new section for e3. No
                    // elements leaves no children list.
                    if (childIndex < Children.Count && Children[childIndex].ControlElement == child)
                    {
                        childCollection.Add(Children[childIndex]);
                    }
                    else
                    {
                        childCollection.Add(new KSekcja(child));
                    }
                    childIndex++;
                }
                _childrenKSekcje = childCollection;
            }
            else
            {
                _childrenKSekcje = null;
            }
        }

        void IKMultiControl_ChildrenCollectionChanged(object sender, EventArgs e)
        {
            Console.WriteLine("IKMultiControl_ChildrenCollectionChanged");
            // Events from any other element are ignored; after the rebuild the change goes up as a
            // children change.
            if (sender == _controlElement)
            {
                _addChildrenFromIKMultiControl((IKMultiControl)sender);
                NotifyMeasureChanged(true);
            }
        }

        /// <summary>
        /// Visible means a non-zero top border: turning it on uses OptionsAutoTopBorder and turning
        /// it off uses 0, while the other sides stay; an option of 0 keeps it off.
        /// </summary>
        internal void ChangeBoxTobBorderVisible(bool visible)
        {
            bool currentlyVisible = BoxControl.BorderThickness.Top != 0.0;
            if (currentlyVisible != visible)
            {
                // changed
                if (visible)
                    BoxControl.BorderThickness = new Thickness(BoxControl.BorderThickness.Left, OptionsAutoTopBorder,
                        BoxControl.BorderThickness.Right, BoxControl.BorderThickness.Bottom);
                else
                    BoxControl.BorderThickness = new Thickness(BoxControl.BorderThickness.Left, 0.0,
                        BoxControl.BorderThickness.Right, BoxControl.BorderThickness.Bottom);
            }
        }

        /// <summary>
        /// Same as the top border, for the bottom border and OptionsAutoBottomBorder.
        /// </summary>
        internal void ChangeBoxBottomBorderVisible(bool visible)
        {
            bool currentlyVisible = BoxControl.BorderThickness.Bottom != 0.0;
            if (currentlyVisible != visible)
            {
                // changed
                if (visible)
                    BoxControl.BorderThickness = new Thickness(BoxControl.BorderThickness.Left, BoxControl.BorderThickness.Top,
                        BoxControl.BorderThickness.Right, OptionsAutoBottomBorder);
                else
                    BoxControl.BorderThickness = new Thickness(BoxControl.BorderThickness.Left, BoxControl.BorderThickness.Top,
                        BoxControl.BorderThickness.Right, 0.0);
            }
        }

        /// <summary>
        /// Margin counterpart: visible means a non-zero top margin, set to OptionsAutoTopMargin or
        /// to 0.
        /// </summary>
        internal void ChangeBoxTopMarginVisible(bool visible)
        {
            bool currentlyVisible = BoxControl.Margin.Top != 0.0;
            if (currentlyVisible != visible)
            {
                // changed
                if (visible)
                    BoxControl.Margin = new Thickness(BoxControl.Margin.Left, OptionsAutoTopMargin,
                        BoxControl.Margin.Right, BoxControl.Margin.Bottom);
                else
                    BoxControl.Margin = new Thickness(BoxControl.Margin.Left, 0.0,
                        BoxControl.Margin.Right, BoxControl.Margin.Bottom);
            }
        }

        /// <summary>
        /// Same for the bottom margin and OptionsAutoBottomMargin.
        /// </summary>
        internal void ChangeBoxBottomMarginVisible(bool visible)
        {
            bool currentlyVisible = BoxControl.Margin.Bottom != 0.0;
            if (currentlyVisible != visible)
            {
                // changed
                if (visible)
                    BoxControl.Margin = new Thickness(BoxControl.Margin.Left, BoxControl.Margin.Top,
                        BoxControl.Margin.Right, OptionsAutoBottomMargin);
                else
                    BoxControl.Margin = new Thickness(BoxControl.Margin.Left, BoxControl.Margin.Top,
                        BoxControl.Margin.Right, 0.0);
            }
        }
        #endregion
    }
}
