/*
 * Outcomes of authenticating a user; None is the first member and so zero.
 */
namespace BridaZa.ElementySystemu.Authorization
{
    public enum AuthenticateUserState
    {
        None,
        Updated,
        Added,
        IsExisted,
        HasUsers,
        Error
    }
}
