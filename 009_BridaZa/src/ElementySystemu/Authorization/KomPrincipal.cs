using BridaZa.Authentication;
using BridaZa.Authentication.Principal;
using BridaZa.Documents.General.Extensions;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Users;

namespace BridaZa.ElementySystemu.Authorization
{
    /// <summary>
    /// The signed-in user of the program as the thread's principal: UserPrincipal (permissions of the
    /// user's roles) over the KomIdentity the login read.
    /// </summary>
    public class KomPrincipal : UserPrincipal
    {
        public KomPrincipal(KomIdentity identity) : base(identity)
        {
        }

        public new KomIdentity Identity => (KomIdentity)base.Identity;

        /// <summary>May the user create a study of this type (licence, role and certificate all allow it).</summary>
        public bool HasPermissionForBadanie(DocumentType badanieType)
            => this.HasPermissionForBadanie(badanieType, Functionalities.PATIENTS_CREATE_NEW_STUDY) == PermissionType.Access;
    }
}
