namespace BridaZa.Stuff.Services.Session
{
    /// <summary>
    /// Lock states of a document. The members have no explicit values, so reordering them changes
    /// their numbers.
    /// </summary>
    public enum SessionDataStatusEnum
    {
        Free,
        Deleted,
        Busy,
        IsOpened,
        IsOpenNow,
        Broken,
        WrongOpen,
    }
}
