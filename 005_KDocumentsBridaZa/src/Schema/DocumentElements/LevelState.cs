namespace KDocuments.BridaZa.Schema.DocumentElements
{
    /// <summary>
    /// Completion state of a level.
    /// </summary>
    public enum LevelState
    {
        Fill,
        Empty,
        NoComplete,
        NoContinue,
        // States a card gives a level it scores itself: complete, without results, partly filled.
        Normal,
        Warning,
        Error
    }
}
