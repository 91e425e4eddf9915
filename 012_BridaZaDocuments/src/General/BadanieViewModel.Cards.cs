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
        public virtual bool CanEditResult
        {
            get => _canEditResult ?? CanSave;
            set { _canEditResult = value; OnPropertyChanged(nameof(CanEditResult)); }
        }

        private bool? _canEditResult;

        /// <summary>
        /// Why a document of the given type (such as the study's therapy programme) can't be made
        /// from the study yet, or null when it can; a study with such a rule overrides it.
        /// </summary>
        public virtual string CheckStudyIsFinish(string docType) => null;

        /// <summary>
        /// The dock window the study is shown in.
        /// </summary>
        public IDockWindowWithInnerWindow BadanieView => DockWindow;
    }
}
