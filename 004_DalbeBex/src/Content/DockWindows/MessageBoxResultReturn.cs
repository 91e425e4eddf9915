using System;
using System.Windows;

namespace DalbeBex.Content.DockWindows
{
    /// <summary>
    /// The button a message box closed with, and the parameter the box carried.
    /// </summary>
    public class MessageBoxResultReturn : EventArgs
    {
        public MessageBoxResult Result { get; }
        public object Parameter { get; }

        public MessageBoxResultReturn(MessageBoxResult result, object parameter = null)
        {
            Result = result;
            Parameter = parameter;
        }
    }
}
