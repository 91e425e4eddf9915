/*
 * Checks that a user whose licence status finds no licence may preview a KORP study, but is
 * refused an edit with PermissionType.LackLicense. Two stubs feed the principal: NoLicences
 * answers null to every licence lookup, and Roles grants both DisplayDocument and EditDocument, so
 * role rights never decide the outcome. The identity carries the stub status, and SetIdentity must
 * run with the stub data set before HasPermissionForBadanie is asked.
 */
using BridaZa.Authentication;
using BridaZa.Authentication.Data;
using BridaZa.Authentication.Principal;
using BridaZa.Documents.General.Extensions;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using Xunit;

namespace BridaZa.Tests.Documents
{
    /// <summary>
    /// The document factory's check before a stored study opens (CheckParameter, with the open mode), for a user whose
    /// practice holds no licence for the study's type: the preview the licence prompt offers opens, an edit does not.
    /// </summary>
    public class PreviewWithoutLicenceTests
    {
        private class NoLicences : ILicenseStatus
        {
            public string DBIdentifierForPeople => "";
            public IModuleLicense FindActiveLicense(BridaZa.Stuff.General.Licenses.LicenseModuleCode moduleCode) => null;
            public IModuleLicense GetAnyActiveLicense() => null;
        }

        private class Roles : ServiceDataSet
        {
            public Roles() : base(null) { }

            /// <summary>
            /// Whatever roles string is passed, the same table comes back: one granted row per
            /// functionality, both under role id 1.
            /// </summary>
            public override DataSets.UserPrincipalValueDataTable GetPermissionsDataByRoles(string roles)
            {
                var table = new DataSets.UserPrincipalValueDataTable();
                foreach (var func in new[] { Functionalities.DisplayDocument, Functionalities.EditDocument })
                {
                    var row = table.NewUserPrincipalValueRow();
                    row.Ref_IdRole = 1;
                    row.Functionality = (int)func;
                    row.Value = true;
                    table.AddUserPrincipalValueRow(row);
                }
                return table;
            }
        }

        [Fact]
        public void APreviewOfATypeWithNoLicenceIsLetThroughAnEditIsRefused()
        {
            var identity = new KomIdentity(null) { LicenseStatusH = new NoLicences() };
            var principal = new UserPrincipal(identity);
            principal.SetIdentity(identity, new Roles());

            // Both rights are granted and no licence exists, so Access here and LackLicense below
            // differ only by open mode: Preview against Edit.
            Assert.Equal(PermissionType.Access, principal.HasPermissionForBadanie(DocumentType.KORP, Functionalities.DisplayDocument, DocumentOpenMode.Preview));
            Assert.Equal(PermissionType.LackLicense, principal.HasPermissionForBadanie(DocumentType.KORP, Functionalities.EditDocument, DocumentOpenMode.Edit));
        }
    }
}
