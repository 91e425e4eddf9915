using DalbeBex.Common;
using System.Windows;


namespace DalbeBex.Controls.Wizard
{
    /// <summary>
    /// Model of one wizard step: its content, its navigation links, and the handlers the wizard
    /// asks before moving.
    /// </summary>
    public class WizardPage
    {
        internal FrameworkElement _pageContent;
        internal string _name;
        public string PageInfo;
        public WizardPageLink PreviousPage;
        public WizardPageLink NextPage;

        public string Name => _name;
        public FrameworkElement Content => _pageContent;

        /// <summary>
        /// Parses click on button of bottom buttons panel
        /// </summary>
        public event WizardButtonClickEventHandler OnButtonClick;

        public event SimpleEventHandler OnShow;

        public event System.Predicate<object> CanBack;
        public event System.Predicate<object> CanNext;

        ///<summary>
        ///Buttons that can be visible on current page
        ///</summary>
        public WizardPageElements VisibleElements = WizardPageElements.CancelBackNext;

        public WizardPage(FrameworkElement pageContent, string name = null)
        {
            _pageContent = pageContent;
            _name = name;
        }

        ///<summary>
        ///Called when page shows up
        ///</summary>
        internal void RaiseOnShow() => OnShow?.Invoke(this);

        /// <summary>
        /// Returns null when nothing subscribes to CanBack, leaving the default to the caller. With
        /// several handlers, only the last one's result counts.
        /// </summary>
        internal bool? RaiseCanPrev()
        {
            return CanBack?.Invoke(this);
        }

        /// <summary>
        /// Same rule as RaiseCanPrev, for CanNext.
        /// </summary>
        internal bool? RaiseCanNext()
        {
            return CanNext?.Invoke(this);
        }

        /// <returns>True is handled, false is not handled</returns>
        internal bool RaiseOnButtonClick(WizardButton buttonClicked)
        {
            var e = new WizardButtonClickEventArgs(buttonClicked);
            OnButtonClick?.Invoke(this, e);
            return e.Handled;
        }

        /// <summary>
        /// Lets callers tell "no handler" apart from "handled = false".
        /// </summary>
        internal bool OnButtonClickNotNull => OnButtonClick != null;
    }
}
