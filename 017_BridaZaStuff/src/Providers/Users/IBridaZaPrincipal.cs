/*
 * Extends IPrincipal with the user identity, a username lookup by id, permission checks by raw
 * number or Functionalities value, a check returning a message, and a user access list.
 */
using System.Security.Principal;

namespace BridaZa.Stuff.Providers.Users
{
    public interface IBridaZaPrincipal : IPrincipal
    {
        IUserIdentity UserIdentity { get; }

        string GetUsernameById(int id);
        bool AllowedTo(int functionalities);
        bool AllowedTo(Functionalities functionality);

        string AllowedToWithMessage(Functionalities functionality);
        IUsersListAccess CreateUserAccessList();
    }
}
