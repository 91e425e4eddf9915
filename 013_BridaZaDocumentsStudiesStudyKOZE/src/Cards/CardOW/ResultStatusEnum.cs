namespace BridaZa.Documents.Studies.StudyKOZE.Cards.CardOW
{
    /// <summary>
    /// The state of a KOZE study after its KOZE-OW results (see ResultAnalyse.Status).
    /// </summary>
    public enum ResultStatusEnum
    {
        NeedCreatePrimaryCard,
        EmptyCard,
        NeedCompleteSphere,
        NeedExtendedCard,
        Done
    }
}
