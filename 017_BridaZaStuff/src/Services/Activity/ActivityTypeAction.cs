/*
 * Actions on an item, numbered explicitly from 1 to 10, so a default value of 0 matches no member.
 */
namespace BridaZa.Stuff.Services.Activity
{
    public enum ActivityTypeAction
    {
        Create = 1,
        Preview = 2,
        Edit = 3,
        Save = 4,
        Delete = 5,
        AutoSave = 6,
        Print = 7,
        Export = 8,
        ShowList = 9,
        Undelete = 10
    }
}
