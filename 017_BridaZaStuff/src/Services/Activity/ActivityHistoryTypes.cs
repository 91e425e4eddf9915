/*
 * Kinds of activity history record, numbered explicitly from 0 to 5.
 */
namespace BridaZa.Stuff.Services.Activity
{
    public enum ActivityHistoryTypes
    {
        Unknown = 0,
        Added = 1,
        Modified = 2,
        Deleted = 3,
        Snapshot = 4,
        JSON = 5,
    }
}
