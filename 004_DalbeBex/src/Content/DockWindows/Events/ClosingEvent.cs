/*
 * A Prism pub/sub event whose payload carries a cancel flag, set once in the constructor and
 * read-only afterwards.
 */
using Prism.Events;

namespace DalbeBex.Content.DockWindows.Events
{
    public class ClosingEvent : PubSubEvent<ClosingPayload>
    {
        public ClosingEvent()
        {
        }
    }
    public class ClosingPayload
    {
        public bool HasCancel { get; private set; }
        public ClosingPayload(bool cancel)
        {
            this.HasCancel = cancel;
        }
    }
}
