using System.ComponentModel;

namespace DalbeBex.Controls.ProgressBar
{
    /// <summary>
    /// Model widoku dla okna <see cref="WindowsProgressBar"/>.
    /// </summary>
    public class ProgressBarModelView : INotifyPropertyChanged
    {
        /// <summary>
        /// Nazwa bieżącej czynności.
        /// </summary>
        public string ActionName
        {
            get { return _actionName; }
            set
            {
                // With ordinal comparison, a change only in letter case still counts as a change.
                // An identical string raises no event.
                if (string.Equals(_actionName, value, System.StringComparison.Ordinal)) return;
                _actionName = value;
                OnPropertyChanged("ActionName");
            }
        }
        private string _actionName;

        /// <summary>
        /// Komunikat o aktualnie wykonywanej operacji.
        /// </summary>
        public string SubActionName
        {
            get { return _subActionName; }
            set
            {
                if (string.Equals(_subActionName, value, System.StringComparison.Ordinal)) return;
                _subActionName = value;
                OnPropertyChanged("SubActionName");
            }
        }
        private string _subActionName;

        /// <summary>
        /// Wartość aktualnie wykonywanej operacji.
        /// </summary>
        public int Value
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                _value = value;
                // SubActionName is cleared before Value is announced. Subscribers to Value
                // therefore already see it as null, and the sub-message for a step has to be set
                // after its Value.
                OnValueChanged();
                OnPropertyChanged("Value");
            }
        }
        private int _value;

        /// <summary>
        /// Wartość maksymalna dla paska postępu.
        /// </summary>
        public int Maximum
        {
            get { return _maximum; }
            set
            {
                // Minimum and Maximum are not checked against each other, and Value is not clamped
                // to them.
                if (_maximum == value) return;
                _maximum = value;
                OnPropertyChanged("Maximum");
            }
        }
        private int _maximum;

        /// <summary>
        /// Wartość minimalna dla paska postępu.
        /// </summary>
        public int Minimum
        {
            get { return _minimum; }
            set
            {
                if (_minimum == value) return;
                _minimum = value;
                OnPropertyChanged("Minimum");
            }
        }
        private int _minimum;

        private void OnValueChanged()
        {
            SubActionName = null;
        }

        /// <summary>
        /// Występuje, gdy właściwość się zmienia.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Występuje, gdy kończy się wykonywanie wszystkich akcji.
        /// </summary>
        public event System.EventHandler EndAllAction;

        /// <summary>
        /// Wywołuje zdarzenie <see cref="PropertyChanged"/> dla określonej właściwości.
        /// </summary>
        /// <param name="propertyName">Nazwa zmienionej właściwości.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // If nobody subscribes, nothing is raised and no exception is thrown.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Only this class or a derived class can raise EndAllAction, and nothing here raises it by
        /// itself.
        /// </summary>
        protected void OnEndAllAction()
        {
            EndAllAction?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
