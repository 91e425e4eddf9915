using System.Security.Principal;
using BridaZa.Documents.General.Extensions;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Users;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    // The rule the access check before a study opens starts from (CheckAccessToDocument itself takes a dock
    // window, a WPF type that can't load here): the session's principal decides with the open mode.
    public class AccessCheckTests
    {
        private class OtherPrincipal : IBridaZaPrincipal
        {
            public IIdentity Identity => null;
            public IUserIdentity UserIdentity => null;
            public bool IsInRole(string role) => true;
            public string GetUsernameById(int id) => null;
            public bool AllowedTo(int functionalities) => true;
            public bool AllowedTo(Functionalities functionality) => true;
            public string AllowedToWithMessage(Functionalities functionality) => null;
            public IUsersListAccess CreateUserAccessList() => null;
        }

        [Fact]
        public void APrincipalOfNoKnownKindIsNeverLetIn()
        {
            Assert.Equal(PermissionType.Unknown, new OtherPrincipal().HasPermissionForBadanie(DocumentType.KORP, Functionalities.DisplayDocument, DocumentOpenMode.ReadOnly));
        }
    }
}
