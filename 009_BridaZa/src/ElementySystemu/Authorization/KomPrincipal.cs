using BridaZa.Authentication;
using BridaZa.Authentication.Principal;

namespace BridaZa.ElementySystemu.Authorization
{
    /// <summary>
    /// The signed-in user of the program as the thread's principal: 010's UserPrincipal (permissions of the
    /// user's roles) over the KomIdentity the login read.
    /// </summary>
    public class KomPrincipal : UserPrincipal
    {
        public KomPrincipal(KomIdentity identity) : base(identity)
        {
        }

        public new KomIdentity Identity => (KomIdentity)base.Identity;
    }
}
