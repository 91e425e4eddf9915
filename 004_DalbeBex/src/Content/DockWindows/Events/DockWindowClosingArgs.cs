/*
 * Cancelable closing data that also carries a settable content reference, which stays null until a
 * handler assigns it.
 */
using System.ComponentModel;
using DalbeBex.Content.DockWindows.Interface;

namespace DalbeBex.Content.DockWindows.Events
{
    public class DockWindowClosingArgs : CancelEventArgs
    {
        public IControlContent CancelConent { get; set; }
        public DockWindowClosingArgs()
        {
        }
    }
}
