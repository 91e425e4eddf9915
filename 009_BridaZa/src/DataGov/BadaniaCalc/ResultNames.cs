namespace BridaZa.DataGov.BadaniaCalc
{
    /// <summary>
    /// Names of the study results that the cards raise change notifications for.
    /// </summary>
    public static class ResultNames
    {
        public const string KOSFWynik = "KOSFWynik";
    }
}
