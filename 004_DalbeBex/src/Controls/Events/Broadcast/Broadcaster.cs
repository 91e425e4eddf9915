using System;

namespace DalbeBex.Controls.Events.Broadcast
{
    /// <summary>
    /// Program-wide notice board: a part announces a change by name (for example that a user's data were
    /// updated) and every listener of <see cref="Broadcast"/> hears it.
    /// </summary>
    public class Broadcaster
    {
        public static Broadcaster Default { get; } = new Broadcaster();

        public event EventHandler<BroadcastEventArgs> Broadcast;

        public void NotifyBroadcast(BroadcastEventArgs e)
        {
            Broadcast?.Invoke(this, e);
        }
    }
}
