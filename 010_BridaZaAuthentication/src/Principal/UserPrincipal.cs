/*
 * Represents the signed-in user as a principal. It holds the identity and a read-only list of the
 * functionalities the user may use, computed from permission rows fetched for the identity's
 * comma-separated roles. Permissions stay empty until SetIdentity supplies a ServiceDataSet.
 * SetIdentity, UpdateIdentity and the outside-change event all recompute the permissions through
 * ReloadPermission, and AllowedTo and AllowedToWithMessage answer checks against that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;

using BridaZa.Stuff.Providers.Users;
using BridaZa.Authentication.Data;
using BridaZa.Authentication.Users;
using Prism.Events;
using BridaZa.Authentication.Events;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Authentication.Principal
{
    public class UserPrincipal : IBridaZaPrincipal
    {
        public IIdentity Identity { get; private set; }
        public IUserIdentity UserIdentity => (IUserIdentity)Identity;
        public IReadOnlyList<Functionalities> Permissions { get; private set; }

        private ServiceDataSet? _service;

        public UserPrincipal(IUserIdentity userIdentity)
        {
            Identity = userIdentity;
            Permissions = new List<Functionalities>().AsReadOnly();

            // The subscription is made only when a service locator is configured, so a principal
            // built without one never reloads on that event.
            var eventAggregator = CommonServiceLocator.ServiceLocator.IsLocationProviderSet ? CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>() : null;
            eventAggregator?.GetEvent<FunctionalitiesPermissionsChangedOutsideEvent>().Subscribe(ReloadPermission);
        }

        public bool IsInRole(string role)
        {
            if (Identity is IUserIdentity user)
            {
                return IsRoleIn(user.Roles, role);
            }
            return false;
        }

        public static bool IsRoleIn(string rolesString, string role)
        {
            // Roles are matched case-insensitively after trimming, so "Admin, User" contains
            // "user".
            return rolesString.Split(',', StringSplitOptions.RemoveEmptyEntries).Any(x => string.Equals(x.Trim(), role.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public bool AllowedTo(Functionalities functionalities)
        {
            // None is always allowed, even with an empty permission list.
            return Permissions.Any(x => x == functionalities) || functionalities == Functionalities.None;
        }

        /// <summary>
        /// The int is cast without a range check; an undefined code is never in Permissions, which
        /// is built from defined values only, so it is denied.
        /// </summary>
        public bool AllowedTo(int codeFunctionalities) => AllowedTo((Functionalities)codeFunctionalities);

        public string? AllowedToWithMessage(Functionalities functionality)
        {
            if (AllowedTo(functionality) == false)
            {
                // When the functionality is not allowed, returns the no-permission text with the
                // functionality's localized name, looked up by its enum name; otherwise it returns
                // null.
                return DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txt.Authentication.User.Access.NoPermission", DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText($"txt.Authentication.User.Functionality.{functionality}"));
            }
            return null;
        }

        internal void SetPermissionFromDataTable(DataSets.UserPrincipalValueDataTable dataTable)
        {
            var list = new List<Functionalities>();
            // The rows may come from several roles. A functionality with no rows is not granted,
            // and an explicit false on any row denies it whatever the other rows say. Otherwise an
            // explicit true or a Default true grants it. For example, if USER has Default true and
            // HR has Value false for the same code, the code is denied.
            foreach (int enumId in Enum.GetValues(typeof(Functionalities)))
            {
                var rows = dataTable.Where(x => x.Functionality == enumId).ToArray();
                if (rows.Length == 0)
                    continue;

                var isAnyfalse = rows.Any(x => !x.IsValueNull() && x.Value == false);
                if (isAnyfalse)
                    continue;

                var isAnySetTrue = rows.Any(x => !x.IsValueNull() && x.Value == true);
                var isAnyUnSetTrueDefault = rows.Any(x => !x.IsDefaultNull() && x.Default == true);
                if (isAnySetTrue || isAnyUnSetTrueDefault)
                {
                    list.Add((Functionalities)enumId);
                }
            }
            Permissions = list.AsReadOnly();
        }

        public void ReloadPermission()
        {
            // Without a service, permissions are cleared rather than kept from an earlier
            // identity.
            if (_service == null)
            {
                Permissions = new List<Functionalities>().AsReadOnly();
                return;
            }
            var permissions = _service.GetPermissionsDataByRoles(UserIdentity.Roles);
            SetPermissionFromDataTable(permissions);
        }

        public virtual void SetIdentity(IUserIdentity user, ServiceDataSet? service = null)
        {
            Identity = user;
            // Passing no service clears the stored one, which leaves permissions empty after the
            // reload.
            this._service = service;
            ReloadPermission();
        }

        public string GetUsernameById(int id)
        {
            // This needs a service set through SetIdentity; the database handle is disposed when
            // the method returns.
            using var db = _service!.DatabaseProvider.DatabaseUseFactory.Use();

            var table = new DataSetsTableAdapters.uzytkownicyTableAdapter { Connection = db.Connection }.GetDataById(id);
            if (table.Rows.Count > 0)
            {
                var row = table.Rows[0];
                // Only the first row is used, and an id with no row gives an empty string.
                return $"{row["Imie"]} {row["Nazwisko"]}";
            }
            return string.Empty;
        }

        public void UpdateIdentity(IUserIdentity komIdentity)
        {
            // The stored service is kept, so permissions are recomputed for the new identity's
            // roles.
            Identity = komIdentity;
            ReloadPermission();
        }

        public IUsersListAccess CreateUserAccessList()
        {
            return new UsersListAccess();
        }

    }
}
