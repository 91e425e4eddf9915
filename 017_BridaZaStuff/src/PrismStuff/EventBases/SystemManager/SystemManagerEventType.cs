/*
 * An immutable payload carrying a SystemManagerType and an optional message.
 */
namespace BridaZa.Stuff.PrismStuff.EventBases.SystemManager;

/// <summary>
/// Objekt zwracany przez event.
/// </summary>
public class SystemManagerEventType {
    public SystemManagerType Type { get; }
    public string Message { get; }

    /// <summary>
    /// Chains to the type-only constructor, then sets Message; that constructor alone leaves
    /// Message null.
    /// </summary>
    public SystemManagerEventType(SystemManagerType type, string message) : this(type) {
        Message = message;
    }

    public SystemManagerEventType(SystemManagerType type) {
        Type = type;
    }
}
