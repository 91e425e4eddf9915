/*
 * Event data naming the dock window that closed, stored as passed and read-only.
 */
using System;

namespace DalbeBex.Content.DockWindows.Events
{
    public class DockWindowClosedArgs:EventArgs
    {
        public DockWindow DockWindow { get; }
        public DockWindowClosedArgs(DockWindow sender)
        {
            DockWindow = sender;
        }
    }
}
