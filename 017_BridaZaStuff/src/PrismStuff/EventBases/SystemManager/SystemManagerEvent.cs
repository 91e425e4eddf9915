using Prism.Events;

namespace BridaZa.Stuff.PrismStuff.EventBases.SystemManager;

/// <summary>
/// Klasa umożliwiająca wysyłanie komunikatów do system managera.
/// </summary>
public class SystemManagerEvent : PubSubEvent<SystemManagerEventType> {
}
