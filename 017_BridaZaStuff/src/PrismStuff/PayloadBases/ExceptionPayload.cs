using System;

namespace BridaZa.Stuff.PrismStuff.PayloadBases;

/// <summary>
/// Base klasa payloadu, które zawiera wyjątek.
/// </summary>
public class ExceptionPayload : PublisherPayload {
    /// <summary>
    /// Wiadomość błędu dla użytkownika.
    /// </summary>
    public string HumanErrorMessage { get; }

    /// <summary>
    /// Przechwycony wyjątek
    /// </summary>
    public Exception Exception { get; }

    /// <summary>
    /// Carries a user-facing message apart from the raw exception, so the text shown can differ
    /// from Exception.Message.
    /// </summary>
    public ExceptionPayload(object publisher, string humanErrorMessage, Exception e) : base(publisher) {
        HumanErrorMessage = humanErrorMessage;
        Exception = e;
    }
}
