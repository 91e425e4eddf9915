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
    /// Wraps one section and keeps its measured content height, minus top and bottom border, so the
    /// document can detect size changes.
    /// </summary>
    internal class KSekcjaBoxControl : Border
    {
        public double MeasureHeight { get; private set; }
        public string sekcjaName;

        public KDokument ParentDocument { get; private set; }

        public KSekcjaBoxControl(KDokument parent)
        {
            ParentDocument = parent;
        }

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

            // A drop of up to MAX_REDUCE_HEIGHT_WHEN_POSITION_CHANGED keeps the old height, e.g.
            // from 100 to 96 stays 100, so small swings from border and margin changes do not
            // restart pagination.
            if (MeasureHeight > measureHeight && measureHeight >= MeasureHeight - KSekcja.MAX_REDUCE_HEIGHT_WHEN_POSITION_CHANGED)
            {
                // chwilę potrzebuje by obniżyć wysokość
                measureHeight = MeasureHeight;
            }
            // The document is told only when the height really changed, which avoids repeated
            // layout notices.
            if (Math.Abs(MeasureHeight - measureHeight) > 1e-12)
            {
                MeasureHeight = measureHeight;
                ParentDocument.NotifyKSekcjaBoxControlMeasureChanged(this, false);
            }

            return sz;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The box is never arranged shorter than its recorded measure height.
            if (MeasureHeight > finalSize.Height)
                finalSize = new Size(finalSize.Width, MeasureHeight);

            return base.ArrangeOverride(finalSize);
        }
    }
    /// <summary>
    /// Where a section sits on its page; the tag params are the markers written into the tag when
    /// OptionsUpdateTag is set.
    /// </summary>
    public struct KSekcjaPositionInfo
    {
        public bool FirstOnPage;
        public bool LastOnPage;
        public bool StarOnPage;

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
    public class KSekcja : INotifyPropertyChanged
    {
        public KSekcja(FrameworkElement controlElement = null, bool interpretTag = true)
        {
            if (interpretTag)
                SetControlElementIntTag(controlElement);
            else
                _controlElement = controlElement;
        }

        /// <summary>
        /// Options are read from substrings of the Tag text. "ConnectNextStrong" is checked before
        /// "ConnectNext" because the longer word contains the shorter one.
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

                    if (tag.Contains("ConnectNextStrong"))
                        OptionsConnectNextStrong = true;
                    else if (tag.Contains("ConnectNext"))
                        OptionsConnectNext = true;

                    if (tag.Contains("ConnectPrev"))
                        OptionsConnectPrev = true;

                    double dval;
                    if (TagExtensionCoder.GetTagParamValue(tag, "AutoTopBorder", out dval))
                        OptionsAutoTopBorder = dval;
                    // "AlwaysAutoBottomBorder" also keeps the bottom border on a page with a star
                    // section; plain "AutoBottomBorder" leaves it hidden there.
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

                    // An explicit StarHeight wins over the deprecated StretchHeight word.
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

        /// <summary>
        /// Any assignment, even false, sets the mode to plain connect and replaces Strong; there is
        /// no way here to clear it.
        /// </summary>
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
        /// <summary>
        /// Setting true switches to strong connect; setting false while it is strong returns
        /// without change.
        /// </summary>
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
            get { return OptionsStarHeight >= 0.0; }
            set
            {
                if (OptionsStretchHeight == value)
                    return;
                // A negative value means no star height; turning it on keeps an existing
                // non-negative value, otherwise it uses 1.
                OptionsStarHeight = value ? (OptionsStarHeight >= 0.0 ? OptionsStarHeight : 1.0) : -1;

                RaisePropertyChanged("OptionsStretchHeight");
            }
        }

        /// <summary>
        /// By default -1. is star height.
        /// Use OptionsStarHeight = X to accept star height.
        /// </summary>
        public double OptionsStarHeight = -1.0;

        public bool OptionsUpdateTag;

        public KSekcjaPositionInfo PositionInfo
        {
            get { return _positionInfo; }
            private set
            {
                if (EqualityComparer<KSekcjaPositionInfo>.Default.Equals(_positionInfo, value))
                    return;
                _positionInfo = value;

                RaisePropertyChanged("PositionInfo");
            }
        }

        public bool IsPositionInfoValid;
        public bool HideBBWhenStarOnPage = true;
        public bool NotCheckWhenStarOnPage;

        public event Action<KSekcja, KSekcjaPositionInfo> PagePositionChangedEvent;

        #region PRIVATE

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
        FrameworkElement _controlElement;
        int _optionsConnectNext;
        KSekcjaPositionInfo _positionInfo;
        List<KSekcja> __childrenKSekcje;

        #endregion

        /// <summary>
        /// Largest height drop, in device-independent pixels, that a section box ignores when
        /// measuring.
        /// </summary>
        internal const int MAX_REDUCE_HEIGHT_WHEN_POSITION_CHANGED = 6;

        /// <summary>
        /// A new position only marks the info invalid; borders and margins change once
        /// ForceValidatePositionInfo runs.
        /// </summary>
        internal void PositionOnPageUpdated(KSekcjaPositionInfo positionInfo)
        {
            if (!PositionInfo.Equals(positionInfo))
            {
                IsPositionInfoValid = false;
                PositionInfo = positionInfo;
            }
        }

        /// <summary>
        /// Needs BoxControl to be set. The first section on a page gets the top border and no top
        /// margin; the last gets the bottom border, except on a page with a star section while
        /// HideBBWhenStarOnPage is set, and no bottom margin.
        /// </summary>
        internal void ForceValidatePositionInfo()
        {
            double topBorder = PositionInfo.FirstOnPage ? OptionsAutoTopBorder : 0.0;
            double bottomBorder = PositionInfo.LastOnPage && (!HideBBWhenStarOnPage || !PositionInfo.StarOnPage) ? OptionsAutoBottomBorder : 0.0;
            if (BoxControl.BorderThickness.Top != topBorder || BoxControl.BorderThickness.Bottom != bottomBorder)
                BoxControl.BorderThickness = new Thickness(BoxControl.BorderThickness.Left, topBorder,
                    BoxControl.BorderThickness.Right, bottomBorder);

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

            string tag = ControlElement.Tag.ToString();

            // The non-short-circuit | makes all three markers update even when an earlier one
            // changed.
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

        internal void _sekcjaDoesNotFitOnPage(double remainWH, double nextWH)
        {
            var ikmc = ControlElement as IKMultiControl;
            if (ikmc != null)
                ikmc.SetControlHeight(remainWH, nextWH);
        }

        /// <summary>
        /// Each multi-control child becomes a child section, and the control first gets the full
        /// page height for both this page and the next.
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
                    // Existing child sections are kept when the control at the same index is
                    // unchanged, so their state survives a rebuild.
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
            if (sender == _controlElement)
            {
                _addChildrenFromIKMultiControl((IKMultiControl)sender);
                // The true flag marks a change in the children collection rather than in measured
                // height.
                BoxControl.ParentDocument.NotifyKSekcjaBoxControlMeasureChanged(BoxControl, true);
            }
        }

        /// <summary>
        /// Showing a border uses the configured width; hiding sets it to 0. Nothing is assigned
        /// when the visibility already matches.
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
