namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// Notifications that a licence job sends while it runs.
    /// </summary>
    public enum LicenseStatusJobNotify
    {
        None, //! notyfikacja zostala wspzeniesiona
        Started, //! job rozpoczal dzialanie
        Locked, //! job zablokowal odpowienie zasoby
        Saved, //! job zapisal w puli licencji odpowiedz
        Sended, //! job wyslal zapytanie
        SavedAfterSend, //! job zarejestrowal zapis licek po ich wyslaniu
        LicensesUpdated, //! pula licencji zostala uaktualniona
        TaskEnd, //! job zakonczyl wykonanie
        ImportantMessage //! informacja dla usera
    }
}
