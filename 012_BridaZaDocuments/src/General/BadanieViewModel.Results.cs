namespace BridaZa.Documents.General
{
    /// <summary>
    /// The results of a study: its analysis of the filled cards (run when a stored study is opened
    /// and before a card shows them) and whether the study leads to a therapy programme. A study
    /// type with results overrides them.
    /// </summary>
    public partial class BadanieViewModel
    {
        public virtual void AnalysisCards()
        {
        }

        public virtual bool HasTherapyProgram() => false;

        /// <summary>
        /// Sets the field and notifies when the value changed; false when it was the same.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }
    }
}
