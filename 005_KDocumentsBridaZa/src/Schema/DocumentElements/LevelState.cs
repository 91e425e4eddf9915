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
        NoContinue
    }
}
