/*
 * Event data pairing a dock window with a cancel flag. The constructor sets both, and the init
 * accessors also allow assignment in an object initializer.
 */
using System;

namespace DalbeBex.Content.DockWindows.Events
{
    public class EventCloseInnerWindowArgs : EventArgs
    {
        public DockWindow DockWindow { get; init; }
        public bool Cancel { get; init; }
        public EventCloseInnerWindowArgs(DockWindow dockWindow, bool cancel)
        {
            DockWindow = dockWindow;
            Cancel = cancel;
        }
    }
}
