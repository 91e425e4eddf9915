/*
 * Builds and drives one combined list of employees and employee teams. PrepareSqlCommand assembles
 * a single UNION ALL query from the current filter. CreateRow turns each returned row into an
 * employee or a team record according to its type column, and the open, preview and delete actions
 * branch on that same type. Permissions come from the thread's current principal, and the preview
 * and delete flags are cached in Initialize, which sets the filter that the query code casts and
 * relies on. Deleting shows a confirmation dialog, and the dialog's answer handler writes to the
 * database and then reloads the list.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.Controls.Primitives.GridViews;
using DalbeBex.Data;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;

using BridaZa.Authentication.Controllers;
using BridaZa.Authentication.Features.Employees.Models;
using BridaZa.Authentication.Principal;
using BridaZa.Authentication.Users;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Documents.Features.ListOfDocuments.ViewModels;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Activity;

using Prism.Commands;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace BridaZa.Authentication.Features.Lists
{

    public class EmployeeListModelView : ListViewModel<IListProtectDocumentElement>
    {
        /// <summary>
        /// Cached by Initialize and read by the command CanExecute delegates, so both commands
        /// report false until Initialize has run with a UserPrincipal.
        /// </summary>
        private bool canPreviewUser = false;
        private bool canDeleteUser = false;
        public ReadOnlyDictionary<int, string> DepartmentCollection { get; }

        public DelegateCommand<object> PreviewUserCommand { get; private set; }
        public DelegateCommand<object> DeleteUserCommand { get; private set; }
        public ICommand CreateNewEmployeeCommand { get; private set; }
        public ICommand CreateNewEmployeeTeamCommand { get; private set; }

        /// <summary>
        /// Builds a new list on every read, so changing the returned column objects does not alter
        /// later reads.
        /// </summary>
        public static IEnumerable<GridViewColumnData> DefaultColumns
        {
            get
            {
                // Pixel columns keep a fixed width; star columns divide what is left in
                // proportion, so Description, Type, Status and Date get 2:1:1:1, and Description
                // takes two fifths of the remaining width.
                var result = new List<GridViewColumnData>() {
                    new GridViewColumnData { Header = "Number", GridUnitType = GridUnitType.Pixel, Width = 80, CanSort = true, CanResize = false },
                    new GridViewColumnData { Header = "IsPin", Icon = "IconPin", GridUnitType = GridUnitType.Pixel, Width = 30, CanSort = true, CanResize = false },
                    new GridViewColumnData { Header = "Description", GridUnitType = GridUnitType.Star, Width = 2, CanSort = true, CanResize = true },
                    new GridViewColumnData { Header = "Type",  GridUnitType = GridUnitType.Star, Width = 1, CanSort = true, CanResize = false },
                    new GridViewColumnData { Header = "Status",  GridUnitType = GridUnitType.Star, Width = 1, CanSort = true, CanResize = true },
                    new GridViewColumnData { Header = "Date",  GridUnitType = GridUnitType.Star, Width = 1, CanSort = true, CanResize = true },
                    new GridViewColumnData { Header = "Buttons",  GridUnitType = GridUnitType.Pixel, Width = 60, CanSort = false, CanResize = false},
                };

                foreach (var item in result)
                {
                    // Only columns without an icon get localized header text, looked up under the
                    // staffs prefix plus "Columns." and the Header key; the pin column is shown by
                    // its icon alone.
                    if (string.IsNullOrEmpty(item.Icon))
                    {
                        item.HeaderText = LanguageDict.GetTextPath($"{Resources.Language.ResourcesPrefix.LANGUAGE_PREFIX_STAFFS}Columns.", item.Header?.ToString());
                    }
                }

                return result;
            }
        }
        protected override IEnumerable<Type> SupportTypeOfFinder => throw new NotImplementedException();

        /// <summary>
        /// Evaluated on every read against whatever principal the thread holds at that moment.
        /// </summary>
        public bool CanShowInactiveEmployee => ((IBridaZaPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.ShowHiddenEmployee);
        public EmployeeListModelView(DockWindowEmployeeController employeeController, UserPrincipal userPrincipal) : base(employeeController, userPrincipal, employeeController.DatabaseProvider)
        {
            CreateNewEmployeeCommand = new DelegateCommand(CreateNewEmployeeExecute, CanCreateNewEmployeeExecute);
            CreateNewEmployeeTeamCommand = new DelegateCommand(CreateNewEmployeeTeamExecute, CanCreateNewEmployeeTeamExecute);
            // The CanExecute delegates ignore the record argument and return the cached permission
            // flags.
            PreviewUserCommand = new(PreviewUserExecute, CanPreviewUser);
            DeleteUserCommand = new(DeleteUserExecute, CanDeleteUser);

            ListPin = new(employeeController.DatabaseProvider);
        }

        protected override IEnumerable<GridViewColumnData> GetColumnsData() => DefaultColumns;

        public override void Initialize()
        {
            // The base initialization runs first; after that the filter is replaced with the
            // employee-specific one that PrepareSqlCommand expects.
            base.Initialize();
            Filter = new EmployeeListFilterModelView(((DockWindowEmployeeController)Controller).UserSetting);

            Controller.DataTemplateSelector.AddDataTemplate(typeof(EmployeeListModelView), typeof(EmployeeListView));

            // If the principal is not a UserPrincipal, both flags stay false and the preview and
            // delete commands stay disabled.
            if (Thread.CurrentPrincipal is UserPrincipal userPrincipal)
            {
                canPreviewUser = userPrincipal.AllowedTo(Functionalities.SeeEmployeeList);
                canDeleteUser = userPrincipal.AllowedTo(Functionalities.DeleteEmployee);
            }

        }

        private bool CanDeleteUser(object record)
        {
            return canDeleteUser;
        }


        private bool CanPreviewUser(object record)
        {
            return canPreviewUser;
        }
        private void PreviewUserExecute(object sender)
        {
            OpenDocumentInPreviewMode();
        }

        private void DeleteUserExecute(object sender)
        {
            DeleteDocument();
        }

        protected override string GetDefaultSortColumnName()
        {
            return "id";
        }
        public override void AddElementToList(Database.Schemas.Transfers.GroupsAndTeams.IObjectFinderElement element)
        {
            throw new NotImplementedException();
        }

        protected override bool PrepareSqlCommand()
        {
            // Without the list permission the loaded rows are cleared and false is returned, so no
            // query is built.
            if (((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.SeeEmployeeList) != true)
            {
                documents.Clear();
                return false;
            }

            Dictionary<string, object> sqlParameters = new();

            var realFilter = Filter as EmployeeListFilterModelView;

            // One comparison operator is shared by every text clause in both queries: LIKE with
            // %-wrapped terms, or "=" for exact matches.
            string test = realFilter.UseLike ? "LIKE " : "=";
            // Both selects must return the same seven columns in the same order (id, number,
            // IsPin, description, type, status, date) for the UNION ALL. Status is 1 - hidden, so
            // a visible employee reads 1 and a hidden one 0. IsPin is 1 only when a pins row
            // exists for this employee and this user; otherwise the LEFT JOIN leaves it NULL.
            string commandEmployee = @"SELECT distinct uzytkownicy.id,
                                        CAST(uzytkownicy.Id as nvarchar(MAX)) as number,
                                        t3.IsPin as IsPin,
                                        uzytkownicy.imie + ' ' + uzytkownicy.Nazwisko as description,
                                        'employee' as type, 
                                        (1 - CAST(uzytkownicy.hidden as INT)) as status,
                                        '' as date
                                FROM uzytkownicy
                                LEFT JOIN (SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = uzytkownicy.id AND t3.table_name = 'employee' AND t3.id_user = @id_user 
                                WHERE ((hidden = 0 OR @hidden = 1)";
            var userIdentity = (IBridaZaPrincipal)Thread.CurrentPrincipal;
            sqlParameters.Add("id_user", userIdentity.UserIdentity.Id);

            if (CurrentSelectDocument != null)
            {
                // ORed with the hidden check inside its bracket, so the selected employee stays
                // visible even when hidden, and the text filters joined with AND narrow both.
                commandEmployee += @" OR (uzytkownicy.id = @id)";
                sqlParameters.Add("@id", CurrentSelectDocument.Id);
            }
            commandEmployee += ")";

            // Hidden rows are included only when the filter asks for deleted entries and the
            // principal also may show hidden employees.
            sqlParameters.Add("@hidden", (realFilter.ShowDeleted && CanShowInactiveEmployee));


            // Each space-separated word becomes its own parameter and AND clause, so every word
            // must match. For example, "ann kow" with UseLike gives @filtr0 = "%ann%" and @filtr1
            // = "%kow%", and each must appear in imie or nazwisko.
            var texts = realFilter.TextFilter.Split(" ", StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < texts.Length; i++)
            {
                var element = texts[i];
                if (realFilter.UseLike)
                {
                    element = "%" + element.Trim() + "%";
                }

                commandEmployee += $@" AND ({string.Format("@filtr{0}", i)} = ''  OR imie {test} {string.Format("@filtr{0}", i)}  OR nazwisko {test} {string.Format("@filtr{0}", i)}) ";
                sqlParameters.Add(String.Format("@filtr{0}", i), element);
            }

            // The team date column joins both ends of the range in convert style 104. A missing
            // end becomes "*", so an open-ended team reads as its start date followed by " - *".
            string commandEmployeeTeam = @"SELECT DISTINCT [empTeam].[id] as id,
                                    [document_id] as number,
                                    IsPin,
                                    [dictTeam].[name] as description,
                                    'employee_team' as type, 
                                    [empTeam].[status] as status,
                                    COALESCE(convert(nvarchar(MAX), [empTeam].[date_from], 104),'*') 
                                         + ' - ' + COALESCE(convert(nvarchar(MAX), [empTeam].[date_to], 104),'*') as date

                                    FROM [employee_team] empTeam
                                    INNER JOIN dict_employee_team dictTeam on(dictTeam.id = ref_dict_employee_team)

                                    LEFT JOIN employee_team_to_employee ette ON ette.ref_team = empTeam.id
                                    LEFT JOIN uzytkownicy emp ON emp.id = ette.ref_employee

                                    LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = empTeam.id AND t3.table_name = 'employee_team' AND t3.id_user = @id_user 
                                  WHERE (empTeam.status > 0 OR @hidden = 1) AND (ette.ref_employee = @id_user OR @show_all_team = 1)";

            // Without the team-management permission, only teams the current user belongs to are
            // listed.
            sqlParameters.Add("@show_all_team", ((UserPrincipal)Controller.CurrentPrincipal).AllowedTo(Functionalities.ManageTeamOfModuleCooperation) ? 1 : 0);
            // Dodatkowy zespół
            if (texts.Length > 0)
            {
                List<string> textColumnsToFilter = new()
                {
                    "[dictTeam].[name] {1} {0} OR [emp].[imie] {1} {0} OR [emp].[nazwisko] {1} {0}"
                };

                if (textColumnsToFilter.Count > 0)
                {
                    string ColumnFilterPattern = string.Join(" OR ", textColumnsToFilter);

                    // The team clauses reuse the @filtr parameters added by the employee loop
                    // above, so that loop must run first; the same word then matches the team name
                    // or a member's imie or nazwisko.
                    for (int i = 0; i < texts.Length; i++)
                    {
                        commandEmployeeTeam += string.Format(" AND ({0} = '' OR " + ColumnFilterPattern + ")", string.Format("@filtr{0}", i), test);
                    }
                }
            }

            // Both parts share one parameter set, so @id_user, @hidden and the filter words carry
            // the same values in each.
            string sqlCommandSelect = $"SELECT * FROM ( ({commandEmployee}) UNION ALL ({commandEmployeeTeam}) ) as tableResult";

            SqlCommand = new(sqlCommandSelect);
            SqlParameter = sqlParameters;
            return true;
        }

        protected override IListProtectDocumentElement CreateRow(DataRow row)
        {
            // Only the exact type "employee" gives an employee record; every other type is treated
            // as a team.
            if (string.Compare(row["type"] as string, "employee") == 0)
            {
                return new EmployeeListRecordModel(this, row)
                {
                    DefaultAction = new DelegateCommand(OpenDocumentInEditMode),
                };
            }
            else
            {
                return new EmployeeTeamListRecordModel(this, row)
                {
                    DefaultAction = new DelegateCommand(OpenDocumentInEditMode),
                };
            }
        }

        public override void OpenDocumentInEditMode()
        {
            // The controller is asked to open an employee profile or a team profile for the
            // selected id; any other type is only written to the log.
            if (string.Compare(CurrentSelectDocument.Type, "employee") == 0)
                Controller.Response("openStuffProfile", CurrentSelectDocument.Id);
            else if (string.Compare(CurrentSelectDocument.Type, "employee_team") == 0)
                Controller.Response("createTeamProfile", CurrentSelectDocument.Id);
            else
                LogFile.WriteAndReport(TraceEventType.Stop, 0, $"Nie można odczytać rodzaju dokumentu {CurrentSelectDocument.Type} w liście {this.GetType()}");
        }

        /// <summary>
        /// Preview reuses the edit path, so both open the same profile.
        /// </summary>
        public override void OpenDocumentInPreviewMode()
        {
            OpenDocumentInEditMode();

        }

        /// <summary>
        /// As the lists of documents delete, with a reason: an employee is made inactive and keeps
        /// the reason (as the profile's "inactive" does), a team is switched off. The only
        /// administrator is not deleted.
        /// </summary>
        public override void DeleteDocument()
        {
            if (CurrentSelectDocument != null)
            {
                // Only employees are checked; if the selected employee is the sole administrator,
                // a message is shown and no confirmation dialog opens.
                if (CurrentSelectDocument.Type == "employee" && new UserRole(DatabaseProvider).ImOnlyAdministrator(CurrentSelectDocument.Id))
                {
                    Controller.ShowMessageBox(LanguageDict.GetText("txt.Authentication.User.Role.Administrator"),
                        LanguageDict.GetText("txt.Authentication.User.Role.NotRemoveOnlyAdministrator"), MessageBoxButton.OK);
                    return;
                }
                // The dialog asks for a reason before the answer is given, and that reason is
                // later read back as the description.
                var mbmv = new MessageBoxWithTextFieldModelView(LanguageDict.GetText("txt.BridaZa.Patients.Delete.ConfirmDelete", CurrentSelectDocument.Description),
                    LanguageDict.GetText("txt.Authentication.Delete.Title"), MessageBoxButton.YesNo)
                {
                    NeedFillDescription = true,
                    TextForDescription = LanguageDict.GetText("txt.Authentication.Delete.ReasonForDelete")
                };
                // The delete itself happens in the handler, after the user answers the dialog
                // shown through InnerWindow.
                mbmv.ButtonAction += Mbmv_ButtonActionDelete;
                Controller.InnerWindow = mbmv;
            }
        }

        private void Mbmv_ButtonActionDelete(object sender, MessageBoxResultReturn e)
        {
            // The dialog is closed on every answer, before the Yes check.
            Controller.InnerWindow = null;
            // The selection is read again at answer time, so it is the current selection that gets
            // deleted.
            var doc = CurrentSelectDocument;
            if (e.Result != MessageBoxResult.Yes || doc == null)
                return;
            using (var use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                // Employees are hidden together with their reason; teams get status 0, which drops
                // them from the list unless hidden entries are shown.
                var command = doc.Type == "employee"
                    ? new SqlCommand("UPDATE uzytkownicy SET hidden = 1, hidden_description = @reason WHERE id = @id", use.Connection, use.Transaction)
                    : new SqlCommand("UPDATE employee_team SET status = 0 WHERE id = @id", use.Connection, use.Transaction);
                command.Parameters.AddWithValue("@id", doc.Id);
                // The reason parameter is added for both statements; if the sender is not the
                // text-field dialog, it is DBNull.
                command.Parameters.AddWithValue("@reason", (object)(sender as MessageBoxWithTextFieldModelView)?.Description ?? DBNull.Value);
                command.ExecuteNonQuery();
            }
            // Activity is logged only for employees, after the update has run.
            if (doc.Type == "employee")
                ((DockWindowEmployeeController)Controller).SessionService.Activity.LogActivity(EnumActivity.UserDelete, doc.Id);
            // The list is reloaded so the changed row shows its new state or disappears.
            RefreshData();
        }

        private bool CanCreateNewEmployeeExecute()
        {
            // Offering to create an employee is tied to the DeleteEmployee permission.
            if (((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.DeleteEmployee))
            {
                return true;
            }

            return false;
        }

        private void CreateNewEmployeeExecute()
        {
            Controller.Response("openStuffProfile");
        }

        protected override void FillButtonActions()
        {
            // The list is cleared first, so each call rebuilds the buttons without duplicates,
            // adding one only when its command can run now.
            ListButtonActions.Clear();

            if (CreateNewEmployeeCommand.CanExecute(null))
            {
                ListButtonActions.Add(new ButtonItem(Controller.LanguageDict.GetText($"txt.Authentication.Employees.Add"))
                {
                    Image = "Application.Image.Employee",
                    Command = CreateNewEmployeeCommand
                });
            }

            if (CreateNewEmployeeTeamCommand.CanExecute(null))
            {
                ListButtonActions.Add(new ButtonItem(Controller.LanguageDict.GetText($"txt.Authentication.Employees.AddTeam"))
                {
                    Image = "Application.Image.EmployeesTeam",
                    Command = CreateNewEmployeeTeamCommand
                });
            }
        }

        private bool CanCreateNewEmployeeTeamExecute()
        {
            // Creating a team requires the same permission that shows all teams in the query.
            if (((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.ManageTeamOfModuleCooperation))
            {
                return true;
            }

            return false;
        }

        private void CreateNewEmployeeTeamExecute()
        {
            Controller.Response("createTeamProfile");
        }
    }

}
