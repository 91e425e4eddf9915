namespace BridaZa.Stuff.PrismStuff.PayloadBases;

/// <summary>
/// Payload w którym zawarta jest wysyłająca wiadomość.
/// </summary>
public class PublisherPayload {
    /// <summary>
    /// Publisher wiadomości
    /// </summary>
    public object Publisher { get; }

    /// <summary>
    /// Publisher lets subscribers tell who sent the message, e.g. to ignore their own publications.
    /// </summary>
    public PublisherPayload(object publisher) {
        Publisher = publisher;
    }
}
