/*
 * Raises OnShowMessage with an OK-only message so a subscriber can show it.
 */
using System;
using System.Windows;

namespace KDictionaries.Services
{
    public class ShowMessageService : IShowMessageService
    {
        public event EventHandler<ShowMessageEventArgs>? OnShowMessage;
        public void ShowMessage(string messageBoxText, string caption, MessageBoxImage icon)
        {
            // Invoked directly, so a handler must be attached before the first call.
            OnShowMessage.Invoke(this, new ShowMessageEventArgs(messageBoxText, caption, MessageBoxButton.OK, icon));
        }
    }
}
