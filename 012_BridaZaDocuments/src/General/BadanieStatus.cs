namespace BridaZa.Documents.General
{
    /// <summary>
    /// State of a study, read from the "status" column of its row (W_TOKU, ZAT_ZAK, ZAT_NZAK).
    /// The card files of several versions name the same states differently.
    /// </summary>
    public enum BadanieStatus
    {
        Nowe,
        New = Nowe,
        W_TOKU,
        W_Toku = W_TOKU,
        EditStart = W_TOKU,
        ReadyToCheckState,
        ZatwierdzoneZakonczone,
        Zakonczone = ZatwierdzoneZakonczone,
        ZatwierdzoneNiezakonczone
    }
}
