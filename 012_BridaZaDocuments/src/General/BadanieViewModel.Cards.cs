using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.Documents.General
{
    /// <summary>
    /// Whether the study is busy with a step of its own (the cards of a new path being made).
    /// </summary>
    public enum BadanieBusySystem
    {
        Free,
        Processing
    }

    public partial class BadanieViewModel
    {
        private BadanieBusySystem _badanieBusySystem;

        public BadanieBusySystem BadanieBusySystem
        {
            get => _badanieBusySystem;
            set { _badanieBusySystem = value; OnPropertyChanged(nameof(BadanieBusySystem)); }
        }

        /// <summary>
        /// The results of the study may be changed: it is open for editing and in progress.
        /// </summary>
        public virtual bool CanEditResult => CanSave;

        /// <summary>
        /// The dock window the study is shown in.
        /// </summary>
        public IDockWindowWithInnerWindow BadanieView => DockWindow;
    }
}
