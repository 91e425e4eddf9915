/*
 * Carries a user's id and username together with an old and a new password hash, all of them
 * read-only.
 */
using System.Security.Principal;

namespace BridaZa.Stuff.Providers.Database.Schemas
{
    public interface IEmployeeUserPasswordData
    {
        /// <summary>
        /// Nie <see cref="IIdentity"/>
        /// </summary>
        long Id { get; }
        string OldPasswordHash { get; }
        string NewPasswordHash { get; }
        string Username { get; }
    }
}
