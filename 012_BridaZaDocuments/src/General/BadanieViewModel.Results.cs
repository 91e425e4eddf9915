namespace BridaZa.Documents.General
{
    /// <summary>
    /// The results of a study: its analysis of the filled cards (run when a stored study is opened
    /// and before a card shows them), whether they are complete enough for the documents made from
    /// them, and whether the study leads to a therapy programme. A study type with results
    /// overrides them.
    /// </summary>
    public partial class BadanieViewModel
    {
        public virtual void AnalysisCards()
        {
        }

        /// <summary>
        /// Why the study's results can't yet make a document of the given type, or null.
        /// </summary>
        public virtual string CheckStudyIsFinish(string docType) => null;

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
