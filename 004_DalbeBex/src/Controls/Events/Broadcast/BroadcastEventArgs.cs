using System;

namespace DalbeBex.Controls.Events.Broadcast
{
    /// <summary>The name of the change a <see cref="Broadcaster"/> announces.</summary>
    public class BroadcastEventArgs : EventArgs
    {
        public string EventType { get; }

        public BroadcastEventArgs(string eventType)
        {
            EventType = eventType;
        }
    }
}
