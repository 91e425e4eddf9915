using DalbeBex.Language;

namespace DalbeBex.Logs
{
    public partial class Log : System.Windows.DependencyObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Language dictionary used when writing log text; may be unset.
        /// </summary>
        private ILanguageDict languageDict;

        /// <summary>
        /// The error code, message and source of a COM error, for the log's first line.
        /// </summary>
        private static (int errorCode, string message, string source) GetCOMExceptionMessage(System.Runtime.InteropServices.COMException ex)
        {
            return (ex.ErrorCode, ex.Message, ex.Source);
        }
    }
}
