namespace BridaZa.Stuff.Services.Session
{
    /// <summary>
    /// Lock states of a document. The first seven have no explicit values, so reordering them changes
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

        // Other names the callers give the same answers: a lock just taken (IsOpenNow), one this
        // session already holds (IsOpened), one another user holds (Busy), a deleted document, a
        // session without its database.
        Open = IsOpened,
        Opened = IsOpenNow,
        OK = IsOpenNow,
        Ok = OK,
        LockedWorking = IsOpenNow,
        BlockedByOwner = IsOpenNow,
        Blocked = IsOpened,
        LockedMe = IsOpened,
        LockedByMyAppAddress = IsOpened,
        Locked = Busy,
        BlockedByAnotherUser = Busy,
        OpenedByAnotherPerson = Busy,
        Update = Busy,
        Removed = Deleted,
        ErrorInLocked = Broken,

        // Other states, each its own value.
        BlockedByUser = WrongOpen + 1,
        AllReadyBlockedByThisUser,
        Viewing,
        DocumentIsLocked,
        DocumentIsDeleted,
        New,
        Previous,
        HaveNoNewRecord,
        DataCanBeBlocked,
        Exception,
        Error,
        ErrorOfDBConnection,
        SessionKilled,
    }
}
