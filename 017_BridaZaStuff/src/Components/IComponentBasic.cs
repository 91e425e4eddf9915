/*
 * A contract for components that announce status changes through an event.
 */
using System;

namespace BridaZa.Stuff.Components
{
    public interface IComponentBasic
    {
        event EventHandler<StatusChangedEventArgs> StatusChangedEvent;
    }
}
