using DalbeBex.Language;
using DalbeBex.Utilities;

namespace DalbeBex.Logs
{
    public partial class Log : System.Windows.DependencyObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Language dictionary used when writing log text; may be unset.
        /// </summary>
        private ILanguageDict sa;
    }
}
