namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// The stages of a licence job, listed in the order they run.
    /// </summary>
    public enum LicenseStatusCurrentJob
    {
        None, //! Job jest nieaktywny
        Idle, //! wstrzymany do trzasniecia drzwiczkami
        Active, //! wykonywany
        Locking, //! oczekuje na blokade
        Sending, //! oczekuje na wysylke
        Processing, //! przetwarzanie odpowiedzi
        Saving //! oczekuje na koniec zapisu
    }
}
