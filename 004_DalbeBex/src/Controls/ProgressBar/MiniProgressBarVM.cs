/*
 * Holds the state of a small progress display: its texts, a current value and maximum, a derived
 * percentage and a Complete flag. Setting Value or ValueMax stores the number and then recomputes
 * Percentage through UpdatePercentage. Percentage can only be written from this class or its
 * subclasses.
 */
using Prism.Mvvm;

namespace DalbeBex.Controls.ProgressBar
{
    public class MiniProgressBarVM : BindableBase
    {
        private int _value;
        private double _percentage;
        private bool _complete;

        public string WaitMessage
        {
            get => _waitMessage;
            set
            {
                if (string.Equals(_waitMessage, value, System.StringComparison.Ordinal)) return;
                SetProperty(ref _waitMessage, value);
            }
        }
        private string _waitMessage = "Proszę czekać...";

        public string ProgressMessage
        {
            get => _progressMessage;
            set
            {
                if (string.Equals(_progressMessage, value, System.StringComparison.Ordinal)) return;
                SetProperty(ref _progressMessage, value);
            }
        }
        private string _progressMessage = "";

        public int Value
        {
            get => _value;
            set
            {
                if (_value == value) return;
                // The callback runs after the field holds the new value, so CalculatePercentage
                // sees the updated number.
                SetProperty(ref _value, value, UpdatePercentage);
            }
        }

        public int ValueMax
        {
            get => _valueMax;
            set
            {
                if (_valueMax == value) return;
                SetProperty(ref _valueMax, value, UpdatePercentage);
            }
        }
        private int _valueMax = 100;

        public double Percentage
        {
            get => _percentage;
            protected set
            {
                if (_percentage == value) return;
                SetProperty(ref _percentage, value);
            }
        }

        public bool Complete
        {
            get => _complete;
            set
            {
                if (_complete == value) return;
                SetProperty(ref _complete, value);
            }
        }

        protected void UpdatePercentage() => Percentage = CalculatePercentage();

        /// <summary>
        /// Returns 0 when the maximum or the value is not positive, and 100 once the value reaches
        /// the maximum. Otherwise integer arithmetic truncates the result, e.g. Value 33 and
        /// ValueMax 200 give 3300 / 200 = 16.
        /// </summary>
        protected virtual double CalculatePercentage() => _valueMax <= 0 || _value <= 0 ? 0 : _value >= _valueMax ? 100 : 100 * _value / _valueMax;
    }
}
