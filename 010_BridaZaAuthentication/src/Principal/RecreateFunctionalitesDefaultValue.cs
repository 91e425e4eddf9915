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
    /// <summary>
    /// Brings the role and permission tables up to date with the defaults below, inside the
    /// caller's connection and transaction.
    /// </summary>
    public class RecreateFunctionalitesDefaultValue
    {
        private IDatabaseUpdateFunction updateFunction;

        internal DataSetsTableAdapters.UserPrincipalRoleTableAdapter RoleAdapter;
        internal DataSetsTableAdapters.UserPrincipalValueTableAdapter ValueAdapter;
        internal DataSets.UserPrincipalRoleDataTable RoleTable = new DataSets.UserPrincipalRoleDataTable();
        internal DataSets.UserPrincipalValueDataTable ValueTable = new DataSets.UserPrincipalValueDataTable();

        public RecreateFunctionalitesDefaultValue(IDatabaseUpdateFunction updateFunction)
        {
            this.updateFunction = updateFunction;
            // Both adapters share the update's connection and transaction, so role and value
            // changes commit or roll back together with the rest of the database update.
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

            // Roles must be filled, created and saved before values are processed, because new
            // value rows need the Id that the role row gets on save.
            RoleAdapter.Fill(RoleTable);
            // Administrator is the only role stored as not editable; every call also resets
            // IsEditable on an existing row to this value.
            CreateIfNotExitRole(UserRole.Administrator, false);
            CreateIfNotExitRole(UserRole.TeamAdmin, true);
            CreateIfNotExitRole(UserRole.GroupAdmin, true);
            CreateIfNotExitRole(UserRole.User, true);
            CreateIfNotExitRole(UserRole.LicenceManager, true);
            CreateIfNotExitRole(UserRole.Director, true);
            CreateIfNotExitRole(UserRole.HR, true);
            RoleAdapter.Update(RoleTable);

            ValueAdapter.Fill(ValueTable);
            // Each public or private constant string of UserRole is treated as a role name; a
            // constant with no matching role row is skipped in SetDefaultRole.
            foreach (var item in GetConstants(typeof(UserRole)))
            {
                // For a const field GetValue ignores its argument, so passing the field itself
                // works the same as passing null.
                SetDefaultRole(item.GetValue(item).ToString()!);
            }
            ValueAdapter.Update(ValueTable);
        }

        /// <summary>
        /// IsLiteral with not IsInitOnly keeps only const fields and leaves out static readonly
        /// ones.
        /// </summary>
        private List<FieldInfo> GetConstants(Type type)
        {
            return type.GetFields(BindingFlags.Public |
                                  BindingFlags.NonPublic |
                                  BindingFlags.Static |
                                  BindingFlags.FlattenHierarchy)
                       .Where(fi => fi.IsLiteral && !fi.IsInitOnly).ToList();
        }

        private void CreateIfNotExitRole(string role, bool editable)
        {
            // SingleOrDefault throws if two rows carry the same name, so role names are expected
            // to be unique in the table.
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

        /// <summary>
        /// Marks every functionality in the role's default list as Default and takes the Default
        /// mark off rows for this role that are no longer in the list.
        /// </summary>
        private void SetDefaultRole(string role)
        {
            var roleRow = RoleTable.SingleOrDefault(x => x.Name == role);
            if (roleRow == null) return;
            // This query is lazy and runs again on each use, so rows added in the loop below are
            // seen by later lookups and by the cleanup loop.
            var ownersValues = ValueTable.Where(x => x.RowState != DataRowState.Deleted && x.RowState != DataRowState.Detached);
            var valueInProcess = new List<DataRow>();
            foreach (var func in GetFunctionality(role))
            {
                // Throws if the table holds two live rows for the same role and functionality.
                var row = ownersValues.SingleOrDefault(x => x.RowState != DataRowState.Deleted && x.Functionality == (int)func && x.Ref_IdRole == roleRow.Id);
                if (row == null)
                {
                    row = ValueTable.NewUserPrincipalValueRow();
                    row.Ref_IdRole = roleRow.Id;
                    row.Functionality = (int)func;
                    ValueTable.AddUserPrincipalValueRow(row);
                }

                // Only Default is set here; an existing Value stays as the administrator left it.
                row.Default = true;
                valueInProcess.Add(row);
            }

            // Rows of this role not in the default list: a row with no explicit Value is deleted,
            // while a row with an explicit Value keeps it and only loses its Default mark.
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

        /// <summary>
        /// Returns an empty list for any role name not listed here, and SetDefaultRole then strips
        /// Default from all of that role's rows.
        /// </summary>
        private IEnumerable<Functionalities> GetFunctionality(string roleName)
        {
            switch (roleName)
            {
                case UserRole.Administrator:
                    yield return Functionalities.DocumentSettings_General;
                    yield return Functionalities.DocumentSettings_Numeration;
                    yield return Functionalities.DocumentSettings_Labels;
                    yield return Functionalities.DocumentSettings_Structure;
                    yield return Functionalities.DocumentSettings_Statuses;
                    yield return Functionalities.DocumentSettings_StatusesTransitions;
                    yield return Functionalities.DocumentSettings_Classification;
                    yield return Functionalities.DocumentSettings_LabelsCategory;
                    yield return Functionalities.DocumentSettings_StructuresCategory;
                    yield return Functionalities.GlobalSettings_User;
                    yield return Functionalities.GlobalSettings_ListUsers;
                    yield return Functionalities.GlobalSettings_Queries;
                    yield return Functionalities.NetworkSettings_Adress;
                    yield return Functionalities.NetworkSettings_SendingMail;
                    yield return Functionalities.NetworkSettings_Options;
                    yield return Functionalities.NetworkSettings_MailSchedulingSendingTime;
                    yield return Functionalities.NetworkSettings_MailForOutcommingMessages;
                    break;
                case UserRole.GroupAdmin:
                    yield return Functionalities.Employee_GroupManager;
                    yield return Functionalities.NetworkSettings_MailForOutcommingMessages;
                    yield return Functionalities.TemporaryForwardMessage_Manage;
                    yield return Functionalities.TemporaryForwardMessage_ForwardMyMessageManagement;
                    yield return Functionalities.MonthlyReport_Forms;
                    yield return Functionalities.GlobalSettings_User;
                    break;
                case UserRole.TeamAdmin:
                    yield return Functionalities.Employee_TeamManager;
                    yield return Functionalities.NetworkSettings_MailForOutcommingMessages;
                    yield return Functionalities.TemporaryForwardMessage_Manage;
                    yield return Functionalities.TemporaryForwardMessage_ForwardMyMessageManagement;
                    yield return Functionalities.MonthlyReport_Forms;
                    yield return Functionalities.GlobalSettings_User;
                    break;
                case UserRole.LicenceManager:
                    yield return Functionalities.DocumentSettings_Structure;
                    yield return Functionalities.DocumentSettings_Statuses;
                    yield return Functionalities.GlobalSettings_User;
                    break;
                case UserRole.Director:
                    yield return Functionalities.Document_Readonly;
                    yield return Functionalities.GlobalSettings_Queries;
                    yield return Functionalities.DocumentSettings_Numeration;
                    yield return Functionalities.DocumentSettings_Statuses;
                    yield return Functionalities.DocumentSettings_StatusesTransitions;
                    yield return Functionalities.DocumentSettings_StructuresCategory;
                    yield return Functionalities.NetworkSettings_Options;
                    yield return Functionalities.NetworkSettings_MailSchedulingSendingTime;
                    yield return Functionalities.NetworkSettings_MailForOutcommingMessages;
                    yield return Functionalities.GlobalSettings_User;
                    yield return Functionalities.GlobalSettings_ListUsers;
                    yield return Functionalities.TemporaryForwardMessage_Manage;
                    yield return Functionalities.TemporaryForwardMessage_ForwardMyMessageManagement;
                    yield return Functionalities.MonthlyReport_Forms;
                    break;
                case UserRole.User:
                    yield return Functionalities.Document_Readwrite;
                    yield return Functionalities.Document_Create;
                    yield return Functionalities.Document_ListAll;
                    yield return Functionalities.Document_ListUnsent;
                    yield return Functionalities.Document_ListOfLabeled;
                    yield return Functionalities.Document_ListAcceptAndFinish;
                    yield return Functionalities.NetworkSettings_UserAdress;
                    yield return Functionalities.NetworkSettings_UserSendingMail;
                    yield return Functionalities.GlobalSettings_User;
                    yield return Functionalities.GlobalSettings_Queries_Own;
                    yield return Functionalities.Workplan_Employee_Overview;
                    yield return Functionalities.Workplan_Employee_Details;
                    yield return Functionalities.Workplan_Plans_Overview;
                    yield return Functionalities.Workplan_Plans_Details;
                    yield return Functionalities.Employee_ActualizationOfPersonalData;
                    break;
                case UserRole.HR:
                    yield return Functionalities.NetworkSettings_Adress;
                    yield return Functionalities.NetworkSettings_SendingMail;
                    yield return Functionalities.NetworkSettings_Options;
                    yield return Functionalities.NetworkSettings_MailSchedulingSendingTime;
                    yield return Functionalities.NetworkSettings_MailForOutcommingMessages;
                    yield return Functionalities.TemporaryForwardMessage_ForwardMyMessageManagement;
                    yield return Functionalities.DocumentSettings_StructuresCategory;
                    yield return Functionalities.MonthlyReport_Forms;
                    break;
            }
        }
    }
}
