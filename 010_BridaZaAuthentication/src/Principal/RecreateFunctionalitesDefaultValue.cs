/*
 * Brings the stored role and permission tables up to the default set. It makes sure each built-in
 * role row exists with its editable flag, then for each role marks that role's default
 * functionalities and clears defaults that no longer apply. Both table adapters use the connection
 * and transaction handed over by the update function. UpdateFuntionality is the entry point and
 * runs two fill, change and update passes, roles first and values second. GetFunctionality holds
 * the fixed per-role lists that SetDefaultRole applies.
 */
using BridaZa.Authentication.Users;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Data;

namespace BridaZa.Authentication.Principal
{
    public class RecreateFunctionalitesDefaultValue
    {
        private IDatabaseUpdateFunction updateFunction;

        /// <summary>
        /// The adapters and in-memory tables are loaded and written only in UpdateFuntionality;
        /// CreateRoles and SetDefaultRoles work on the tables alone, so calling them directly needs
        /// the tables filled first.
        /// </summary>
        internal DataSetsTableAdapters.UserPrincipalRoleTableAdapter RoleAdapter;
        internal DataSetsTableAdapters.UserPrincipalValueTableAdapter ValueAdapter;
        internal DataSets.UserPrincipalRoleDataTable RoleTable = new DataSets.UserPrincipalRoleDataTable();
        internal DataSets.UserPrincipalValueDataTable ValueTable = new DataSets.UserPrincipalValueDataTable();

        public RecreateFunctionalitesDefaultValue(IDatabaseUpdateFunction updateFunction)
        {
            this.updateFunction = updateFunction;
            // Both adapters take the update function's connection and transaction, so their reads
            // and writes run on the same connection the caller manages.
            this.RoleAdapter = new DataSetsTableAdapters.UserPrincipalRoleTableAdapter
            {
                Connection = updateFunction.ConnectionParameters.Connection,
                Transaction = updateFunction.ConnectionParameters.Transaction
            };
            this.ValueAdapter = new DataSetsTableAdapters.UserPrincipalValueTableAdapter
            {
                Connection = updateFunction.ConnectionParameters.Connection,
                Transaction = updateFunction.ConnectionParameters.Transaction
            };
        }

        public void UpdateFuntionality()
        {
            updateFunction.SetUpdateTitle("Przetwarzanie uprawnień...");

            // Roles are filled, completed and saved before the value table is touched, because
            // SetDefaultRole looks up each role row by name and links value rows through that
            // row's Id.
            RoleAdapter.Fill(RoleTable);
            CreateRoles();
            RoleAdapter.Update(RoleTable);

            ValueAdapter.Fill(ValueTable);
            SetDefaultRoles();
            ValueAdapter.Update(ValueTable);
        }

        internal void CreateRoles()
        {
            // Only the administrator role is marked non-editable; a role that already exists has
            // its IsEditable reset to these values on every run.
            CreateIfNotExitRole(UserRole.ADMINISTRATOR, false);
            CreateIfNotExitRole(UserRole.ADMINISTRATOR_OF_TEAM, true);
            CreateIfNotExitRole(UserRole.ADMINISTRATOR_OF_GROUP, true);
            CreateIfNotExitRole(UserRole.USER, true);
            CreateIfNotExitRole(UserRole.LICENCE_MANAGER, true);
            CreateIfNotExitRole(UserRole.DIRECTOR, true);
            CreateIfNotExitRole(UserRole.HR, true);
        }

        internal void SetDefaultRoles()
        {
            // Every const field of UserRole is taken as a role name; a constant with no case in
            // GetFunctionality yields no defaults, so all of that role's defaults are cleared.
            foreach (var item in GetConstants(typeof(UserRole)))
            {
                // GetValue ignores its argument for static fields, so passing the FieldInfo itself
                // still returns the constant's string.
                SetDefaultRole(item.GetValue(item).ToString()!);
            }
        }

        private List<FieldInfo> GetConstants(Type type)
        {
            // IsLiteral without IsInitOnly selects const fields and skips static readonly ones.
            return type.GetFields(BindingFlags.Public |
                                  BindingFlags.NonPublic |
                                  BindingFlags.Static |
                                  BindingFlags.FlattenHierarchy)
                       .Where(fi => fi.IsLiteral && !fi.IsInitOnly).ToList();
        }

        private void CreateIfNotExitRole(string role, bool editable)
        {
            // SingleOrDefault throws if two role rows share the same name, which stops the whole
            // update.
            var roleRow = RoleTable.SingleOrDefault(x => x.Name == role);
            if (roleRow == null)
            {
                roleRow = RoleTable.NewUserPrincipalRoleRow();
                roleRow.Name = role;
                roleRow.IsEditable = editable;
                RoleTable.AddUserPrincipalRoleRow(roleRow);
            }
            else
            {
                roleRow.IsEditable = editable;
            }
        }

        private void SetDefaultRole(string role)
        {
            var roleRow = RoleTable.SingleOrDefault(x => x.Name == role);
            if (roleRow == null) return;
            // This query is lazy, so each later enumeration sees rows added or deleted in the
            // meantime; Deleted and Detached rows are left out because reading their columns would
            // throw.
            var ownersValues = ValueTable.Where(x => x.RowState != DataRowState.Deleted && x.RowState != DataRowState.Detached);
            var valueInProcess = new List<DataRow>();
            foreach (var func in GetFunctionality(role))
            {
                // Because the query is re-evaluated here, a functionality yielded twice for the
                // same role finds the row added on its first pass, so no duplicate row is created.
                var row = ownersValues.SingleOrDefault(x => x.RowState != DataRowState.Deleted && x.Functionality == (int)func && x.Ref_IdRole == roleRow.Id);
                if (row == null)
                {
                    row = ValueTable.NewUserPrincipalValueRow();
                    row.Ref_IdRole = roleRow.Id;
                    row.Functionality = (int)func;
                    ValueTable.AddUserPrincipalValueRow(row);
                }

                // Default is set on rows that were found as well, leaving any explicit Value
                // untouched.
                row.Default = true;
                valueInProcess.Add(row);
            }

            // Rows of this role that were not just marked are leftovers from an earlier default
            // set. For example, a USER row for a functionality no longer listed, with Value null,
            // carries nothing and is deleted; the same row with Value false keeps that value and
            // only loses its Default flag.
            foreach (var item in ownersValues.Where(x => x.Ref_IdRole == roleRow.Id && x.RowState != DataRowState.Deleted))
            {
                if (!valueInProcess.Contains(item))
                {
                    if (item.IsValueNull())
                    {
                        item.Delete();
                    }
                    else
                    {
                        item.SetDefaultNull();
                    }
                }
            }
        }

        private IEnumerable<Functionalities> GetFunctionality(string roleName)
        {
            // A role name without a case falls through and yields nothing.
            switch (roleName)
            {
                case UserRole.ADMINISTRATOR:
                    // The administrator may do everything; the aliases stand for the same codes.
                    foreach (var func in Enum.GetValues<Functionalities>().Distinct().Where(x => x != Functionalities.None))
                        yield return func;
                    break;
                // Group and team administrators get the full USER list plus two extra
                // functionalities each; the recursive call yields USER's items first.
                case UserRole.ADMINISTRATOR_OF_GROUP:
                    foreach (var func in GetFunctionality(UserRole.USER))
                        yield return func;
                    yield return Functionalities.PatientsGroupCreate;
                    yield return Functionalities.PatientIsVisibleWithoutGroup;
                    break;
                case UserRole.ADMINISTRATOR_OF_TEAM:
                    foreach (var func in GetFunctionality(UserRole.USER))
                        yield return func;
                    yield return Functionalities.UserListUsersView;
                    yield return Functionalities.UserEmployeeTeamManage;
                    break;
                case UserRole.LICENCE_MANAGER:
                    yield return Functionalities.SystemLicenceView;
                    yield return Functionalities.SystemLicenceEdit;
                    yield return Functionalities.SystemNotificationRemove;
                    yield return Functionalities.LicenceNumberUsingLast;
                    break;
                case UserRole.DIRECTOR:
                    yield return Functionalities.BooksView;
                    yield return Functionalities.DocumentShowList;
                    yield return Functionalities.DocumentView;
                    yield return Functionalities.DocumentHistory;
                    yield return Functionalities.DocumentShowInactive;
                    yield return Functionalities.UserListUsersView;
                    yield return Functionalities.UserListHistoryView;
                    yield return Functionalities.UserListShowAllUsers;
                    yield return Functionalities.PatientPreview;
                    yield return Functionalities.PatientIsVisibleWithoutGroup;
                    yield return Functionalities.PatientIsVisibleForAllEmployess;
                    yield return Functionalities.Print;
                    break;
                case UserRole.USER:
                    yield return Functionalities.BooksView;
                    yield return Functionalities.DocumentShowList;
                    yield return Functionalities.DocumentCreate;
                    yield return Functionalities.DocumentEdit;
                    yield return Functionalities.DocumentView;
                    yield return Functionalities.DocumentHistory;
                    yield return Functionalities.PatientCreate;
                    yield return Functionalities.PatientEdit;
                    yield return Functionalities.PatientPreview;
                    yield return Functionalities.Print;
                    break;
                case UserRole.HR:
                    yield return Functionalities.UserListUsersView;
                    yield return Functionalities.UserListUsersEdit;
                    yield return Functionalities.UserChangeActive;
                    yield return Functionalities.UserListShowAllUsers;
                    yield return Functionalities.UserEmployeeTeamManage;
                    yield return Functionalities.SystemOrganizationUnit;
                    break;
            }
        }
    }
}
