/*
 * Runs UserPrincipal's document permission checks against an in-memory user. A settable set of
 * active licence modules, a role source that grants a fixed list of functionalities, and an
 * identity whose KOZE certificate can be set all stay reachable after the principal is built.
 * Changing them step by step shows the order of the checks: licence, then role, then certificate,
 * with any covering licence enough for FindAnyLicenceByBit.
 */
using System;
using System.Collections.Generic;
using BridaZa.Authentication;
using BridaZa.Authentication.Data;
using BridaZa.Authentication.Principal;
using BridaZa.Documents.General.Extensions;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.General.Licenses;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using Xunit;

namespace BridaZa.Tests.Documents
{
    public class PermissionTests
    {
        /// <summary>
        /// One object serves as both the status and the module licence. FindActiveLicense returns
        /// the object itself when the module is in Active, and null otherwise.
        /// </summary>
        private class Licences : ILicenseStatus, IModuleLicense
        {
            public readonly HashSet<LicenseModuleCode> Active = new HashSet<LicenseModuleCode>();
            public string DBIdentifierForPeople => "";
            public IModuleLicense FindActiveLicense(LicenseModuleCode moduleCode) => Active.Contains(moduleCode) ? this : null;
            public IModuleLicense GetAnyActiveLicense() => Active.Count > 0 ? this : null;
            public string DocSignature => "";
            public string InstitutionName => "";
        }

        /// <summary>
        /// The roles string is ignored. Each granted functionality becomes one row for role 1 with
        /// value true.
        /// </summary>
        private class Roles : ServiceDataSet
        {
            private readonly Functionalities[] _granted;
            public Roles(params Functionalities[] granted) : base(null) { _granted = granted; }

            public override DataSets.UserPrincipalValueDataTable GetPermissionsDataByRoles(string roles)
            {
                var table = new DataSets.UserPrincipalValueDataTable();
                foreach (var func in _granted)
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

        /// <summary>An identity that keeps a KOZE certificate, as the program's identity does.</summary>
        private class CertifiedIdentity : KomIdentity
        {
            public CertifiedIdentity() : base(null) { }
            /// <summary>
            /// The certificate can be set, so a test can grant it after the principal is built.
            /// </summary>
            public string CertyfikatKOZE { get; set; }
        }

        /// <summary>
        /// A single user row (id 3, role "User") is loaded into the identity before the licences
        /// and roles are attached. The tuple hands back the licences and identity so tests can
        /// change them later.
        /// </summary>
        private static (UserPrincipal, Licences, CertifiedIdentity) User(params Functionalities[] granted)
        {
            var users = new DataSets.uzytkownicyDataTable();
            var row = users.NewuzytkownicyRow();
            row.id = 3;
            row.Nazwa = "ewa";
            row.Role = "User";
            users.AdduzytkownicyRow(row);
            var identity = new CertifiedIdentity();
            identity.LoadFromDBRow(row);
            var licences = new Licences();
            identity.LicenseStatusH = licences;
            var principal = new UserPrincipal(identity);
            principal.SetIdentity(identity, new Roles(granted));
            return (principal, licences, identity);
        }

        [Fact]
        public void StudyNeedsLicenceThenRoleThenCertificate()
        {
            var (principal, licences, identity) = User(Functionalities.ListOfDocument_EditDocument);
            var edit = Functionalities.ListOfDocument_EditDocument;

            // The licence is checked first. Without KOZE, even a granted functionality is refused.
            Assert.Equal(PermissionType.LackLicense, principal.HasPermissionForBadanie(DocumentType.KOZE, edit));
            licences.Active.Add(LicenseModuleCode.KOZE);
            // With the licence present, PatientDelete isn't among the granted functionalities, so
            // the role check fails.
            Assert.Equal(PermissionType.LackRole, principal.HasPermissionForBadanie(DocumentType.KOZE, Functionalities.PatientDelete));
            // The edit right is granted, so the missing certificate is what fails.
            Assert.Equal(PermissionType.LackCertificate, principal.HasPermissionForBadanie(DocumentType.KOZE, edit));
            identity.CertyfikatKOZE = "KOZE/123";
            // Any non-empty certificate here gives access.
            Assert.Equal(PermissionType.Access, principal.HasPermissionForBadanie(DocumentType.KOZE, edit));
        }

        [Fact]
        public void AnyCoveringLicenceCountsAndATypeNoLicenceCoversNeedsNone()
        {
            var (principal, licences, _) = User();
            // PAK2 alone covers both KOJR and OPOKS.
            licences.Active.Add(LicenseModuleCode.PAK2);
            Assert.True(principal.FindAnyLicenceByBit(DocumentType.KOJR));
            Assert.True(principal.FindAnyLicenceByBit(DocumentType.OPOKS));
            licences.Active.Clear();
            // With no active licence, KOJR is no longer covered.
            Assert.False(principal.FindAnyLicenceByBit(DocumentType.KOJR));
        }
    }
}
