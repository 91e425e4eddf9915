/*
 * Tests UserPrincipal's permission rules, KomIdentity's password hash and expiry, the default role
 * values an update creates, and the identity built at sign-in. RoleValues stands in for the
 * per-role permission rows the service returns. Clock fixes the current time, and User builds a
 * KomIdentity from a one-row uzytkownicy table with id 7. Calling SetIdentity with an identity and
 * a service loads the permissions. One test installs a service locator so that publishing an event
 * makes the principal load them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BridaZa.Authentication.Events;
using CommonServiceLocator;
using Prism.Events;
using BridaZa.Authentication;
using BridaZa.Authentication.Data;
using BridaZa.Authentication.Principal;
using BridaZa.Authentication.Users;
using BridaZa.Database.Update.ExtensiveUpdateFunctions.Primitive;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using Xunit;

namespace BridaZa.Tests.Authentication
{
    public class PrincipalTests
    {
        /// <summary>Role values as the database would give them for the user's roles.</summary>
        private class RoleValues : ServiceDataSet
        {
            /// <summary>
            /// Each tuple is a role id, a functionality, a value and a default, where null leaves
            /// that column unset. The array itself is readonly, but its elements can be replaced,
            /// which the reload test relies on.
            /// </summary>
            public readonly (int Role, Functionalities Func, bool? Value, bool? Default)[] Rows;

            public RoleValues(params (int, Functionalities, bool?, bool?)[] rows) : base(null) { Rows = rows; }

            /// <summary>
            /// The roles argument is ignored: every row is returned whichever roles are asked for.
            /// </summary>
            public override DataSets.UserPrincipalValueDataTable GetPermissionsDataByRoles(string roles)
            {
                var table = new DataSets.UserPrincipalValueDataTable();
                foreach (var (role, func, value, def) in Rows)
                {
                    var row = table.NewUserPrincipalValueRow();
                    row.Ref_IdRole = role;
                    row.Functionality = (int)func;
                    // Unset value and default columns stay null in the row instead of being
                    // written as false.
                    if (value.HasValue) row.Value = value.Value;
                    if (def.HasValue) row.Default = def.Value;
                    table.AddUserPrincipalValueRow(row);
                }
                return table;
            }
        }

        private class Clock : IDatabaseProvider
        {
            /// <summary>
            /// A fixed UTC time, so expiry checks don't depend on the real clock. The other members
            /// give null.
            /// </summary>
            public DateTime Now = new DateTime(2026, 1, 10, 12, 0, 0, DateTimeKind.Utc);
            public IDatabaseUseFactory DatabaseUseFactory => null;
            public IDatabaseFunctions ComplexFunctions => null;
            public IBridaZaWebService BridaZaWebService => null;
            public DateTime GetUTCDateTime() => Now;
        }

        private static KomIdentity User(string login, string roles, DateTime? datePwdChange = null)
        {
            var table = new DataSets.uzytkownicyDataTable();
            var row = table.NewuzytkownicyRow();
            row.id = 7;
            row.Nazwa = login;
            row.Imie = "Anna";
            row.Nazwisko = "Nowak";
            row.Role = roles;
            // With no date given, DatePwdChange stays null in the row.
            if (datePwdChange.HasValue) row.DatePwdChange = datePwdChange.Value;
            table.AdduzytkownicyRow(row);
            var identity = new KomIdentity(new Clock());
            identity.LoadFromDBRow(row);
            return identity;
        }

        [Fact]
        public void DenyInAnyRoleBeatsGrant_DefaultGrants_UnsetDoesNot()
        {
            // Role 1 grants PatientEdit while role 2 denies it with a default of true, and the
            // result must be a denial. PatientPreview has only a default of true and is allowed.
            // PatientDelete has nothing set and is refused. For Print, the value true wins over
            // the default false.
            var service = new RoleValues(
                (1, Functionalities.PatientEdit, true, null),
                (2, Functionalities.PatientEdit, false, true),
                (1, Functionalities.PatientPreview, null, true),
                (2, Functionalities.PatientDelete, null, null),
                (2, Functionalities.Print, true, false));
            var principal = new UserPrincipal(User("anna", "User"));

            // The role list has spaces and a second role, and IsInRole("hr") must then be true. So
            // roles are expected to be split on commas, trimmed, and compared without case.
            principal.SetIdentity(User("anna", " User , HR"), service);

            Assert.False(principal.AllowedTo(Functionalities.PatientEdit));
            Assert.True(principal.AllowedTo(Functionalities.PatientPreview));
            Assert.False(principal.AllowedTo(Functionalities.PatientDelete));
            Assert.True(principal.AllowedTo((int)Functionalities.Print));
            // Functionalities.None is expected to be allowed even though no row mentions it.
            Assert.True(principal.AllowedTo(Functionalities.None));
            Assert.True(principal.IsInRole("hr"));
            Assert.False(principal.IsInRole("Administrator"));
        }

        [Fact]
        public void WithoutServiceEveryPermissionIsDropped()
        {
            var principal = new UserPrincipal(User("anna", "User"));
            principal.SetIdentity(User("anna", "User"), new RoleValues((1, Functionalities.Print, true, null)));
            Assert.True(principal.AllowedTo(Functionalities.Print));

            // Setting the identity again without a service must drop every permission, so Print,
            // allowed a moment ago, is refused.
            principal.SetIdentity(User("anna", "User"));

            Assert.False(principal.AllowedTo(Functionalities.Print));
        }

        private class Locator : ServiceLocatorImplBase
        {
            public readonly IEventAggregator Events = new EventAggregator();
            /// <summary>
            /// Only IEventAggregator resolves, always to the same instance, so the test's publish
            /// and the principal use one aggregator.
            /// </summary>
            protected override object DoGetInstance(Type serviceType, string key) => serviceType == typeof(IEventAggregator) ? Events : null;
            protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => new object[0];
        }

        [Fact]
        public void OutsidePermissionChangeReloadsThePrincipal()
        {
            var locator = new Locator();
            // The locator is installed before the principal is built and reset in finally, so
            // other tests don't see it.
            ServiceLocator.SetLocatorProvider(() => locator);
            try
            {
                var rows = new List<(int, Functionalities, bool?, bool?)> { (1, Functionalities.Print, true, null) };
                var service = new RoleValues(rows.ToArray());
                var principal = new UserPrincipal(User("anna", "User"));
                principal.SetIdentity(User("anna", "User"), service);
                Assert.True(principal.AllowedTo(Functionalities.Print));

                // Replacing the row changes what the next load returns. SetIdentity is not called
                // again, so the refusal below can only come from the reload the event triggers.
                service.Rows[0] = (1, Functionalities.Print, false, null);
                locator.Events.GetEvent<FunctionalitiesPermissionsChangedOutsideEvent>().Publish();

                Assert.False(principal.AllowedTo(Functionalities.Print));
            }
            finally
            {
                ServiceLocator.SetLocatorProvider(null);
            }
        }

        private class NoConnection : IConnectionParameters
        {
            public System.Data.SqlClient.SqlConnection Connection => null;
            public System.Data.SqlClient.SqlTransaction Transaction => null;
        }

        [Fact]
        public void UpdateGivesTheAdministratorRoleEveryFunctionalityByDefault()
        {
            // The update function gets null for its first argument and a connection source whose
            // connection and transaction are both null.
            var defaults = new RecreateFunctionalitesDefaultValue(new UpdateFunction(null, new NoConnection()));
            defaults.CreateRoles();
            defaults.SetDefaultRoles();
            int rows = defaults.ValueTable.Count;
            // A later update finds the rows already there and adds none.
            defaults.CreateRoles();
            defaults.SetDefaultRoles();
            // Running CreateRoles and SetDefaultRoles a second time must leave the number of value
            // rows unchanged, and seven roles must exist.
            Assert.Equal(rows, defaults.ValueTable.Count);
            Assert.Equal(7, defaults.RoleTable.Count);

            // Builds a role's rows with the value unset and the default copied, so permissions
            // below rest only on the update's defaults.
            RoleValues Values(string role)
            {
                int id = defaults.RoleTable.Single(x => x.Name == role).Id;
                return new RoleValues(defaults.ValueTable.Where(x => x.Ref_IdRole == id)
                    .Select(x => (id, (Functionalities)x.Functionality, (bool?)null, (bool?)x.Default)).ToArray());
            }
            var admin = new UserPrincipal(User("admin", UserRole.ADMINISTRATOR));
            admin.SetIdentity(User("admin", UserRole.ADMINISTRATOR), Values(UserRole.ADMINISTRATOR));
            var user = new UserPrincipal(User("anna", UserRole.USER));
            user.SetIdentity(User("anna", UserRole.USER), Values(UserRole.USER));

            // Every Functionalities value, None included, must be allowed for the administrator.
            // The user gets PatientCreate but not UserChangePermission.
            Assert.All(Enum.GetValues<Functionalities>(), f => Assert.True(admin.AllowedTo(f), f.ToString()));
            Assert.True(user.AllowedTo(Functionalities.PatientCreate));
            Assert.False(user.AllowedTo(Functionalities.UserChangePermission));
        }

        [Fact]
        public void PasswordHashJoinsLoginAndPassword()
        {
            string hash = KomIdentity.GetPasswordHash("anna", "Tajne123!");

            // The hash must not change with the login's case but must change with the password's
            // case. It is expected to be 32 lowercase hex characters.
            Assert.Equal(hash, KomIdentity.GetPasswordHash("ANNA", "Tajne123!"));
            Assert.NotEqual(hash, KomIdentity.GetPasswordHash("ewa", "Tajne123!"));
            Assert.NotEqual(hash, KomIdentity.GetPasswordHash("anna", "tajne123!"));
            Assert.Matches("^[0-9a-f]{32}$", hash);
        }

        [Fact]
        public void NewPasswordExpiresAfterItsDays()
        {
            var clock = new Clock();
            // CreateNewDBRowView gives a row view, and its Row is the uzytkownicy row that
            // SetUserAndPassword fills.
            var row = (DataSets.uzytkownicyRow)KomIdentity.CreateNewDBRowView(clock).Row;

            KomIdentity.SetUserAndPassword(clock, row, "anna", "Tajne123!");
            var identity = new KomIdentity(clock);
            identity.LoadFromDBRow(row);

            // A new, unsaved user row is expected to have a negative id.
            Assert.True(row.id < 0);
            Assert.Equal(KomIdentity.GetPasswordHash("anna", "Tajne123!"), identity.PasswordHash);
            Assert.False(identity.IsPasswordExpired(clock.Now.AddDays(KomIdentity.DaysToExpirePassword - 1)));
            // The password is still valid one day before DaysToExpirePassword and counts as
            // expired on that exact day.
            Assert.True(identity.IsPasswordExpired(clock.Now.AddDays(KomIdentity.DaysToExpirePassword)));
            // A user whose DatePwdChange was never set does not count as expired.
            Assert.False(User("anna", "User").IsPasswordExpired(clock.Now));
        }

        /// <summary>Settings with nothing set: the licence status refreshes against no database.</summary>
        public class NoSettings : DispatchProxy
        {
            /// <summary>
            /// Every member of the proxied settings interface answers null.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) => null;
        }

        [Fact]
        public void BothSignInsLeaveTheIdentityWithALicenceStatusThatRefusesWithoutALicence()
        {
            // DispatchProxy.Create routes each IBridaZaConfig call to NoSettings.Invoke.
            var service = new AuthenticationService(DispatchProxy.Create<IBridaZaConfig, NoSettings>());
            var table = new DataSets.uzytkownicyDataTable();
            var row = table.NewuzytkownicyRow();
            row.id = 7;
            row.Nazwa = "anna";
            table.AdduzytkownicyRow(row);

            // AuthenticateUser (login and password) and AuthenticateUserRemember build the identity here.
            KomIdentity identity = service.SignedInIdentity(row, new DataSets.EmployeeCertificatesDataTable());

            // Its refresh in the background reports through WPF's dispatcher, which does not run here.
            Assert.IsType<LicenseStatus>(identity.LicenseStatusH);
            Assert.Equal("anna", identity.Name);
            // With no licence at all, GetAnyActiveLicense must give null, read through the
            // IUserIdentity view of the identity.
            Assert.Null(((IUserIdentity)identity).LicenseStatusH.GetAnyActiveLicense());
        }

        [Fact]
        public void SystemEditorRoleGivesExtendedEditorMode()
        {
            // SYSTEM_EDITOR anywhere in the comma-separated roles gives ExtendedEditor; without it
            // the mode is Normal.
            Assert.Equal(SpecyficAccessMode.ExtendedEditor, User("ed", "User,SYSTEM_EDITOR").GetSpecyficAccessMode);
            Assert.Equal(SpecyficAccessMode.Normal, User("anna", "User").GetSpecyficAccessMode);
        }
    }
}
