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

        // States the callers test for, each its own value after the ones above.
        Open,
        Opened,
        OK,
        Blocked,
        BlockedByUser,
        BlockedByOwner,
        BlockedByAnotherUser,
        AllReadyBlockedByThisUser,
        Locked,
        LockedMe,
        LockedWorking,
        LockedByMyAppAddress,
        Viewing,
        OpenedByAnotherPerson,
        DocumentIsLocked,
        DocumentIsDeleted,
        Removed,
        New,
        Previous,
        Update,
        HaveNoNewRecord,
        DataCanBeBlocked,
        Exception,
        Error,
        ErrorInLocked,
        ErrorOfDBConnection,
        SessionKilled,
        Ok = OK,
    }
}
