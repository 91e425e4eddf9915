/*
 * Progress-bar view model for the database update. It adds a state and a state message that raise
 * PropertyChanged only when their value changes, plus the log and language dictionary used to
 * report progress. Both are optional: a null log skips reporting and a null dictionary leaves
 * ActionName null.
 */
using DalbeBex.Controls.ProgressBar;
using DalbeBex.Diagnostic;
using DalbeBex.Language;
using System.Diagnostics;

namespace BridaZa.Database.Update.ViewModel
{
    public class DatabaseUpdateFacadeProgressBar : ProgressBarModelView
    {
        private string _stateText;
        private DatabaseUpdateFacadeProgressBarStateTypeEnum _state;

        public ILogFile Log { get; }
        public ILanguageDict Language { get; }

        public bool Verbose { get; set; }

        public string StateText
        {
            get
            {
                return _stateText;
            }
            set
            {
                // Setting the same value again raises no notification, so bindings are not
                // refreshed for it.
                if (_stateText != value)
                {
                    _stateText = value;
                    OnPropertyChanged(nameof(StateText));
                }
            }
        }

        public DatabaseUpdateFacadeProgressBarStateTypeEnum State
        {
            get
            {
                return _state;
            }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    OnPropertyChanged(nameof(State));
                }
            }
        }

        public DatabaseUpdateFacadeProgressBar(ILogFile log, ILanguageDict language)
        {
            Log = log;
            Language = language;

            ActionName = Language?.GetText("txtPleaseWait");
        }

        /// <summary>
        /// Logs the current and target versions as a Transfer event and sets ActionName from the
        /// txtArchUpdatePleaseWait text with both numbers.
        /// </summary>
        public void VersionTitleUpdate(int currentVersion, int lastVersion)
        {
            Log?.Report(TraceEventType.Transfer, 0, $"Aktualizacja bazy do wersji: {currentVersion} / {lastVersion}");
            ActionName = Language?.GetText("txtArchUpdatePleaseWait", currentVersion.ToString(), lastVersion.ToString());
        }
    }
}
