namespace BridaZa.Documents.General
{
    /// <summary>
    /// State of a study, read from the "status" column of its row (W_TOKU, ZAT_ZAK, ZAT_NZAK).
    /// The card files of several versions name the same states differently: the newer ones call
    /// the study in progress (not yet locked) new, and the KOZE generators, the therapy-programme
    /// card and the loading of the patient's dates test it so.
    /// </summary>
    public enum BadanieStatus
    {
        W_TOKU,
        W_Toku = W_TOKU,
        EditStart = W_TOKU,
        Nowe = W_TOKU,
        New = W_TOKU,
        ReadyToCheckState,
        ZatwierdzoneZakonczone,
        Zakonczone = ZatwierdzoneZakonczone,
        ZatwierdzoneNiezakonczone
    }
}
