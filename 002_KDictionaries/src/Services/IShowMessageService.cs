/*
 * Abstracts showing a captioned message with a WPF MessageBoxImage icon.
 */
using System.Windows;

namespace KDictionaries.Services
{
    public interface IShowMessageService
    {
        void ShowMessage(string messageText, string caption, MessageBoxImage icon);
    }
}
