/*
 * Carries the text, caption, buttons and icon of a message box from a service to whatever displays
 * it, and takes back the user's answer.
 */
using System;
using System.Windows;

namespace KDictionaries.Services
{
    public class ShowMessageEventArgs : EventArgs
    {
        public string MessageText { get; private set; }
        public string Caption { get; private set; }
        public MessageBoxButton Button { get; private set; }
        public MessageBoxImage Icon { get; private set; }
        /// <summary>
        /// The only settable property; the event handler writes the chosen button here for the
        /// raiser to read.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public ShowMessageEventArgs(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            MessageText = messageText;
            Caption = caption;
            Button = button;
            Icon = icon;
        }
    }
}
