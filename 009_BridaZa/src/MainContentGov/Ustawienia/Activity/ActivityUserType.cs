/*
 * Chooses between a user list and a single user; UserList is zero.
 */
namespace BridaZa.MainContentGov.Ustawienia.Activity
{
    public enum ActivityUserType
    {
        UserList,
        User
    }
}
