/*
 * Holds three object-typed references with change notification. SekcjaPodsumowanie assigns it as
 * the shared DataContext of its child controls, which then bind to the current value, the default
 * value and the extension data through one object.
 */
using BridaZa.Documents;
using System.ComponentModel;

namespace BridaZa.ValleLor.KOLD.Sekcje
{
    public class SekcjaPodsumowanieData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
        private object _dataRowViewValue;
        public object DataRowViewValue
        {
            get { return _dataRowViewValue; }
            set
            {
                // Equals suppresses the notification when the value is unchanged, including when
                // both are null. Each of the three setters follows the same rule.
                if (Equals(_dataRowViewValue, value)) return;
                _dataRowViewValue = value;
                OnPropertyChanged(nameof(DataRowViewValue));
            }
        }

        private object _dataRowViewDefaultValue;
        public object DataRowViewDefaultValue
        {
            get { return _dataRowViewDefaultValue; }
            set
            {
                if (Equals(_dataRowViewDefaultValue, value)) return;
                _dataRowViewDefaultValue = value;
                OnPropertyChanged(nameof(DataRowViewDefaultValue));
            }
        }

        private object _dataRowExtension;
        public object DataRowExtension
        {
            get { return _dataRowExtension; }
            set
            {
                if (Equals(_dataRowExtension, value)) return;
                _dataRowExtension = value;
                OnPropertyChanged(nameof(DataRowExtension));
            }
        }
        #endregion

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
