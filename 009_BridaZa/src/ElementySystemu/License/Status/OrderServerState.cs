namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// Stored as a byte. Values 0 to 5 cover registering the basket and values 11 to 14 cover
    /// processing the order, so do not renumber them.
    /// </summary>
    public enum OrderServerState : byte
    {
        OOBroken = 0, // awaria

        // okolice zarejestrowania koszyka
        Created = 1, // koszyk stworzony
        Overdue = 2, // przekroczono dozwolony czas na wysylke zarejestrowania zamowienia
        Canceled = 3, // Anulowano rejestracje zamowienia
        NotSupported = 4, // Serwer nie obsluguje rejestracji zamowien
        NeedSynchronization = 5, // aplikacja wykonuje synchronizacje zanim bedzie pozwolone zarejestrowac zamowienie
        
        // okolice procesowania zamowienia
        Received = 11, // Zamownienie zarejestrowane - koszyk przeslany - licencje generowane
        WaitingPay = 12, // Zamowienie oczekuje na oplacenie - licencje NIE MOGA byc generowane
        /// <summary>
        /// Licences have been generated for the order.
        /// </summary>
        LicenseGenerated = 13,
        /// <summary>
        /// Processing the order failed.
        /// </summary>
        ErrorProcessing = 14,
        /// <summary>
        /// A state the server reported that this program does not know.
        /// </summary>
        Undefined = 255
    }
}
