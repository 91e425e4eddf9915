namespace BridaZa.Stuff.PrismStuff.PayloadBases;

/// <summary>
/// Base klasa payloadu, który zawiera pole związane z odpowiedzią na pub/sub.
/// </summary>
/// <typeparam name="T">Typ pola odpowiedzi.</typeparam>
public class ResponsePayload<T> : PublisherPayload {
    private T response;

    /// <summary>
    /// Czy odpowiedź została dostarczona przez subscriber-a
    /// </summary>
    public bool ResponseGiven { get; private set; }

    /// <summary>
    /// Odpowiedź na akcję
    /// </summary>
    public T Response {
        get => response;
        set {
            // Any assignment, even null or default, marks the response as given, so ResponseGiven,
            // not a null check, tells whether a subscriber answered.
            ResponseGiven = true;
            response = value;
        }
    }

    public ResponsePayload(object publisher) : base(publisher) {
    }
}
