/*
 * Prism event type through which publishers and subscribers on the event aggregator exchange
 * OpenElement payloads.
 */
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;
using BridaZa.Stuff.Services.Modules.Interfaces;
using Prism.Events;

namespace BridaZa.Stuff.Services.Modules.EventAggregatorTypes {
    public class OpenElementEvent : PubSubEvent<OpenElement> {
    }
}
