/*
 * Event data for a status change, carrying both the old and the new status. Both values are set
 * once in the constructor and cannot change after that.
 */
using System;

namespace BridaZa.Stuff.Components
{
    public class StatusChangedEventArgs : EventArgs
    {
        public string PreviousStatus { get; }
        public string Status { get; }

        public StatusChangedEventArgs(string previousStatus, string status)
        {
            PreviousStatus = previousStatus;
            Status = status;
        }
    }
}
