/*
 * Shows patients and patient groups side by side in one list: PrepareSqlCommand builds a single
 * SQL query whose two parts produce the same columns, and CreateRow turns each result row into a
 * PatientElementModelView. The constructor fixes the columns and builds the create commands.
 * Initialize must run before a query is prepared, because it sets the PatientListFilter that
 * PrepareSqlCommand casts and reads, and it creates the row commands. User actions reach the
 * controller as response strings such as "editPatient" or "prevPatientGroup". Most can-execute
 * checks ask Thread.CurrentPrincipal for a permission, while the query's visibility flags ask the
 * principal passed to the constructor.
 */
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.Controls.Primitives.GridViews;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Principal;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.Features.ListOfDocuments.ViewModels;
using BridaZa.Patients.Controllers.Interface;
using BridaZa.Patients.Features.PatientList.ViewModels;
using BridaZa.Patients.Features.Profiles.ViewModels;
using BridaZa.Patients.Resource.Language;
using BridaZa.Patients.Views;
using BridaZa.Stuff.Defaults;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.General.Data;
using BridaZa.Stuff.Providers.Users;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows.Input;
using Functionalities = BridaZa.Stuff.Providers.Users.Functionalities;

namespace BridaZa.Patients.Features.ListOfPatients.ViewModels
{
    public class PatientsListViewModel : ListViewModel<PatientElementModelView>,
        IControlContent,
        IControlCommand
    {
        public const string OPEN_ACTIVITY = "OpenActivityForPatients";

        /// <summary>
        /// Kept from the constructor and asked in PrepareSqlCommand for the Show, ShowWithoutGroup
        /// and CreateGroup permissions; the command checks read Thread.CurrentPrincipal instead.
        /// </summary>
        private readonly UserPrincipal principal;
        /// <summary>
        /// Either the columns given to the constructor or the default set; PrepareSqlCommand also
        /// checks it for a "Description" header to decide whether patient names take part in the
        /// text filter.
        /// </summary>
        private IEnumerable<GridViewColumnData> _columns;
        private bool isActive = true;
        private string? description = "Umożliwia dostęp do listy pacjentów w systemie";

        #region Properties

        protected readonly Dictionary<int, string> patientGroups;
        public ReadOnlyDictionary<int, string> PatientGroups { get; }
        MenuBarModelView IControlContent.BottomMenuBar => null;

        MenuBarModelView IControlContent.TopMenuBar => null;

        public override string Title => "Lista dokumentów";

        /// <summary>
        /// Polecenie dodania nowego pacjenta
        /// </summary>
        public ICommand CreateNewPatientCommand { get; private set; } = null!;

        /// <summary>
        /// Polecenie dodania grupy pacjentów
        /// </summary>
        public ICommand CreateNewPatientsGroupCommand { get; private set; } = null!;

        /// <summary>
        /// Polecenie do wybranego pacjenta, usunięcia danych
        /// </summary>
        public DelegateCommand<object> DeletePatientCommand { get; private set; } = null!;

        /// <summary>
        /// Polecenie do wybranego pacjenta, edycji danych o pacjencie
        /// </summary>
        public DelegateCommand<object> EditPatientCommand { get; private set; } = null!;

        /// <summary>
        /// Polecenie do wybranego pacjenta, pokazania informacji o nim
        /// </summary>
        public DelegateCommand<object> PreviewPatientCommand { get; private set; } = null!;

        public IEnumerable<object> StatusSources => null;

        /// <summary>
        /// The choices for how many results to show come straight from FilterLimitSearch's shared
        /// collection.
        /// </summary>
        public IEnumerable<FilterLimitSearch> CountShowPatientSources => FilterLimitSearch.GetFilterLimitSearchCollection;

        public string ColumnConfig { get; set; }

        /// <summary>
        /// Kolekcja zawierająca informacje o latach szkolnych
        /// </summary>
        public ReadOnlyDictionary<int, string> SchoolYearCollection { get; private set; }

        /// <summary>
        /// Kolekcja zawierająca informacje o grupach pacjentów dostępnych dla użytkownika
        /// </summary>
        public ReadOnlyDictionary<int, string> PatientGroupCollection { get; private set; }

        /// <summary>
        /// Czy użytkownik ma uprawnienie do edycji kolumny Aktywne?
        /// </summary>
        public bool CanEditActive => ((IBridaZaPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.Active);

        private int countPossibleToShowResult;

        /// <summary>
        /// Możliwe do pobrania wszystkie wyniki zgodne z wyszukiwaniem, przy czym funkcja dostępna dopiero po Initialize lub ChangeProvider
        /// </summary>
        public int CountPossibleToShowResult
        {
            get { return countPossibleToShowResult; }
            // Private: only this class may change the count, and SetProperty notifies bindings of
            // the new value.
            private set { SetProperty(ref countPossibleToShowResult, value); }
        }

        public string? Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { SetProperty(ref isActive, value); }
        }

        /// <summary>
        /// Builds a new list of eight columns on every read, so callers may change the returned
        /// objects without touching other lists.
        /// </summary>
        public static IEnumerable<GridViewColumnData> DefaultColumns
        {
            get
            {
                var columns = new List<GridViewColumnData>()
                {
                    new GridViewColumnData()
                    {
                        Header = "Number",
                        ColumnName = "document.Number",
                        GridUnitType = System.Windows.GridUnitType.Star,
                        Width = 1,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData
                    {
                        Header = "IsPin",
                        Icon = "IconPin",
                        GridUnitType = System.Windows.GridUnitType.Pixel,
                        Width = 40,
                        CanSort = true,
                        CanResize = false
                    },
                    new GridViewColumnData()
                    {
                        Header = "Description",
                        ColumnName = "document.Description",
                        GridUnitType = System.Windows.GridUnitType.Star,
                        Width = 2,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Type",
                        ColumnName = "document.Type",
                        GridUnitType = System.Windows.GridUnitType.Star,
                        Width = 1,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Date",
                        ColumnName = "document.Date",
                        GridUnitType = System.Windows.GridUnitType.Star,
                        Width = 1,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Status",
                        ColumnName = "document.Status",
                        GridUnitType = System.Windows.GridUnitType.Star,
                        Width = 1,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Priority",
                        GridUnitType = System.Windows.GridUnitType.Star,
                        Width = 1,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Buttons",
                        GridUnitType = System.Windows.GridUnitType.Pixel,
                        Width = 66,
                        CanSort = false,
                        CanResize = false
                    },
                };

                // Only columns without an icon get localized header text; the pin column shows its
                // "IconPin" icon instead.
                foreach (var column in columns)
                {
                    if (string.IsNullOrEmpty(column.Icon))
                    {
                        // The text is looked up under the list prefix combined with the column's
                        // Header, for example the prefix plus "Description".
                        column.HeaderText = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_LIST, column.Header?.ToString());
                    }
                }

                return columns;
            }
        }

        /// <summary>
        /// Słownik zawierający informacje o latach szkolnych
        /// </summary>
        protected readonly Dictionary<int, string> schoolYearList = new Dictionary<int, string>();

        protected readonly ObservableCollection<KeyValuePair<string, string>> listOfStatus = new ObservableCollection<KeyValuePair<string, string>>();

        #endregion

        public PatientsListViewModel(IDockWindowPatientController controller,
            UserPrincipal userPrincipal,
            IEnumerable<GridViewColumnData> columns = null)
            : base(controller, userPrincipal, controller.DatabaseProvider)
        {
            principal = userPrincipal;
            // When no columns are passed, GetColumnsData runs while _columns is still null, so it
            // returns DefaultColumns.
            _columns = columns ?? GetColumnsData();

            ListPin = new ListPin(controller.DatabaseProvider);

            // Replaces the empty dictionary from the field initializer; SchoolYearCollection then
            // wraps this dictionary as a read-only view.
            schoolYearList = YearSchool.CreateWithAny(controller.DatabaseProvider);
            SchoolYearCollection = new ReadOnlyDictionary<int, string>(schoolYearList);

            // The create commands exist from construction, while the edit, preview and delete
            // commands wait for Initialize, so those three stay null until then.
            CreateNewPatientCommand = new DelegateCommand<object>(CreateNewPatientExecute, CanCreateNewPatient);
            CreateNewPatientsGroupCommand = new DelegateCommand<object>(CreateNewPatientsGroupExecute, CanCreateNewPatientsGroup);
        }

        /// <summary>
        /// Falls back to a fresh default column list when no columns were configured.
        /// </summary>
        protected override IEnumerable<GridViewColumnData> GetColumnsData() => _columns ?? DefaultColumns;

        public override void Initialize()
        {
            // The base class initializes first, and only then are the patient filter and row
            // commands set up.
            base.Initialize();
            // The filter is built from the controller's user settings; PrepareSqlCommand casts
            // Filter to PatientListFilter, so it needs this line to have run.
            Filter = new PatientListFilter(((IDockWindowPatientController)Controller).UserSetting);

            DeletePatientCommand = new DelegateCommand<object>(DeletePatientExecute, CanDeletePatient);
            EditPatientCommand = new DelegateCommand<object>(EditPatientExecute, CanEditPatient);
            PreviewPatientCommand = new DelegateCommand<object>(PreviewPatientExecute, CanPreviewPatient);

            // Registers PatientsListView as the template that displays this view model type.
            Controller.DataTemplateSelector.AddDataTemplate(typeof(PatientsListViewModel), typeof(PatientsListView));
        }

        public override void RefreshData()
        {
            base.RefreshData();
        }

        /// <summary>
        /// Editing asks for a selected row, so its buttons follow the selection.
        /// </summary>
        protected override void OnCurrentSelectDocumentChanged()
        {
            // Edit's availability depends on a selection, so the command is asked to re-query
            // CanEditPatient; the null check covers selection changes before Initialize has
            // created the command.
            EditPatientCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Editing opens a patient for edit; a group opens as its preview does.
        /// </summary>
        public override void OpenDocumentInEditMode()
        {
            // Only rows whose type is "pacjenci" open for edit; a group row, or no selection at
            // all, goes to the preview path, which does nothing when nothing is selected.
            if (CurrentSelectDocument?.Type == "pacjenci")
                Controller.Response("editPatient");
            else
                OpenDocumentInPreviewMode();
        }

        public override void OpenDocumentInPreviewMode()
        {
            if (CurrentSelectDocument != null)
            {
                // The compared strings are the literal type values that the two SQL parts write
                // into the type column; any other type is ignored.
                if (CurrentSelectDocument.Type == "pacjenci")
                    Controller.Response("prevPatient");
                else if (CurrentSelectDocument.Type == "patient_group")
                    Controller.Response("prevPatientGroup");
            }
        }

        public override void DeleteDocument()
        {
            // Sends the delete request whatever the selection or row type; the controller works
            // out what is to be deleted.
            Controller.Response("deletePatient");
        }

        #region Patient methods

        /// <summary>
        /// The sender is ignored: the command works on the current selection.
        /// </summary>
        private void EditPatientExecute(object sender) => OpenDocumentInEditMode();

        private void PreviewPatientExecute(object sender) => OpenDocumentInPreviewMode();

        private void DeletePatientExecute(object sender) => DeleteDocument();

        private void CreateNewPatientExecute(object sender)
        {
            Controller.Response("newPatient");
        }

        #endregion

        #region CanExecute

        /// <summary>
        /// Needs only a selected row, with no permission check; OnCurrentSelectDocumentChanged
        /// keeps this up to date.
        /// </summary>
        private bool CanEditPatient(object sender) => CurrentSelectDocument != null;

        /// <summary>
        /// Casts the current thread principal to UserPrincipal, so a principal of another type
        /// would make the cast throw.
        /// </summary>
        private bool CanCreateNewPatient(object sender) => ((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.Create);

        private bool CanCreateNewPatientsGroup(object sender) => ((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.CreateGroup);

        private void CreateNewPatientsGroupExecute(object sender)
        {
            Controller.Response("createPatientsGroup");
        }

        private bool CanPreviewPatient(object sender) => ((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.Preview);

        private bool CanDeletePatient(object sender)
        {
            UserPrincipal currentUser = (UserPrincipal)Thread.CurrentPrincipal;

            // A null sender means the command came from the menu, as the existing comment says,
            // and is allowed without a permission check.
            if (sender == null)
            //Przycisk z menu, np. przy wciśnięciu Alt+s
            {
                return true;
            }
            else if (sender is PatientElementModelView model)
            {
                // Any non-null sender, whether a row model or anything else, is judged by the
                // Delete permission.
                return currentUser.AllowedTo(Functionalities.Delete);
            }
            else
                return currentUser.AllowedTo(Functionalities.Delete);
        }

        #endregion

        /// <summary>
        /// Without a user choice, the list sorts by the number column, which both query parts fill.
        /// </summary>
        protected override string GetDefaultSortColumnName() => "Number";

        /// <summary>
        /// The condition that follows the user's own patients in the patient query: the visible
        /// patients (the hidden ones too when @hidden is set) and, with a selected row, that row
        /// (@id). It stands in one bracket, so it only narrows the user's patients.
        /// </summary>
        public static string VisibleOrSelectedCondition(bool withSelected) =>
            "(" + (withSelected ? "(pacjenci.id = @id) OR " : string.Empty) + "pacjenci.hidden = 0 OR pacjenci.hidden = @hidden)";

        /// <summary>
        /// Builds the whole list query and its parameters from the filter, the selection and the
        /// user's permissions, leaves them in SqlCommand and SqlParameter, and always returns true.
        /// </summary>
        protected override bool PrepareSqlCommand()
        {
            var columns = string.Join(", ", ColumnsCollection
                .Where(x => x.CanSort)
                .Select(x => x.ColumnName));

            // The patient part reaches the user through five paths: a direct link, a team, a
            // team's profession, a patient group, and a group's team. Team paths count only while
            // et.status > 0 (AND binds before OR). @show admits every patient, and
            // @showWithoutGroup admits patients in no group. DISTINCT folds the duplicates the
            // joins create. Status is 1 - hidden, so visible patients show 1. The trailing AND
            // needs the condition appended below.
            string sqlQueryPatient = @$"SELECT DISTINCT 'pacjenci' as type,
                                        (1 - pacjenci.hidden) as status,
                                        pacjenci.Id as id,
                                        IsPin, 
                                        CAST(pacjenci.Id as nvarchar(MAX)) as number,
                                        pacjenci.Imie + ' ' + pacjenci.Nazwisko as description, 
                                        CONVERT(nvarchar(max), pacjenci.Data_urodzenia, 104) as date, 
                                        4 as priority
                                        FROM pacjenci
                                    
                                   -- relacja pacjent <-> pracownik
	                               LEFT JOIN patient_employee pe ON pe.ref_patient = pacjenci.id                                   	                               
                                   
	                               -- relacja pacjent <-> zespół pracowników <-> pracownik
	                               LEFT JOIN employee_team_to_patient ettp ON ettp.ref_patient = pacjenci.id
	                               LEFT JOIN dict_employee_team et ON et.Id = ettp.ref_team
	                               LEFT JOIN employee_team_to_employee ette ON ette.ref_team = et.id
                                   
	                               -- relacja pacjent <-> zespół pracowników <-> specjalność <-> pracownik
                                   -- zespół biorę z wyżej napisanego inner, aby nie tworzyć bytów
	                               LEFT JOIN employee_team_to_dict_job_title ettdjt ON ettdjt.ref_team = et.id
	                               LEFT JOIN employee_profession ep ON ep.ref_dict_profession = ettdjt.ref_dict_job_title
                                   
                                   -- relacja pacjent <-> grupa pacjentów <-> pracownik
                                   LEFT JOIN patient_group_to_patient pgtp ON pgtp.ref_patient = pacjenci.id
		                   		   LEFT JOIN patient_group_to_employee pgte ON pgte.ref_group = pgtp.ref_group 

                                   -- relacja pacjent <-> grupa pacjentów <-> zespół pracowników <-> pracownik
                                   LEFT JOIN employee_team_to_patient_group ettpg ON ettpg.ref_group = pgtp.ref_group
		                   		   LEFT JOIN employee_team_to_employee ette2 ON ettpg.ref_team = ette2.ref_team
	                                    
                                   LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = pacjenci.id AND t3.table_name = 'pacjenci' AND t3.id_user = @id_user	                                
                                   LEFT JOIN badania bad ON bad.id_pacjenta = pacjenci.id  -- potrzebne do filtrowania po typach dokumentów
	                                 
                                WHERE
	                                (pe.ref_employee = @id_user 		                                
                                        OR ette2.ref_employee = @id_user
		                                OR ette.ref_employee = @id_user AND et.status > 0
		                                OR ep.ref_employee = @id_user AND et.status > 0
                                        OR @show = 1
                                        OR @showWithoutGroup = 1 AND pgtp.ref_group is NULL
                                    ) AND ";

            Dictionary<string, object> sqlParameters = new Dictionary<string, object>();

            var filterShowDeleted = (PatientListFilter)Filter;

            var currentPrincipal = (IBridaZaPrincipal)Thread.CurrentPrincipal;
            // The user's id feeds the visibility bracket of both parts and the pins join, which
            // marks only this user's pins.
            sqlParameters.Add("@id_user", currentPrincipal.UserIdentity.Id);

            // The text filter compares either by LIKE with wildcards added below, or by exact
            // equality.
            string like = filterShowDeleted.UseLike ? "LIKE " : "=";

            // An Id of zero or more keeps the selected row in the list beside the visible ones.
            var withSelected = CurrentSelectDocument != null && CurrentSelectDocument.Id >= 0;
            if (withSelected)
            {
                // @id is added only together with the condition that uses it, so the query never
                // refers to a missing parameter.
                sqlParameters.Add("@id", CurrentSelectDocument.Id);
            }

            // Completes the trailing AND of the patient part.
            sqlQueryPatient += VisibleOrSelectedCondition(withSelected);
            // Hidden rows show only when the filter asks for them and the user may edit the Active
            // column; otherwise @hidden is false and only hidden = 0 rows pass, besides the
            // selected one.
            sqlParameters.Add("@hidden", filterShowDeleted.ShowDeleted && CanEditActive);

            // Splits the search text into words and drops empty ones, so "  jan  kowal " gives two
            // words and a blank text adds no filter.
            var filtrText = filterShowDeleted.TextFilter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            if (filtrText.Length > 0)
            {
                var listSql = new List<string>();

                // Patient names are searched only when the configured columns include a
                // "Description" header, which the default set does.
                if (_columns.Any(x => x.Header.ToString() == "Description"))
                {
                    // In the template, {0} is the parameter name and {1} the operator.
                    listSql.Add("pacjenci.imie {1} {0} OR pacjenci.nazwisko {1} {0}");
                }

                if (listSql.Count > 0)
                {
                    var strFiltr = string.Join(" OR ", listSql);

                    // Each word adds its own AND clause, so every word must match a first or last
                    // name.
                    for (int i = 0; i < filtrText.Length; i++)
                    {
                        string v = filtrText[i];
                        if (filterShowDeleted.UseLike)
                        {
                            // With LIKE, the word "jan" becomes the parameter value "%jan%" and
                            // matches anywhere in the name.
                            v = "%" + v.Trim() + "%";
                        }

                        // For the first word this appends " AND (@filtr0 = '' OR pacjenci.imie
                        // LIKE @filtr0 OR pacjenci.nazwisko LIKE @filtr0)".
                        sqlQueryPatient += string.Format(" AND ({0} = '' OR " + strFiltr + ")",
                            "@filtr" + i, like);

                        sqlParameters.Add("@filtr" + i, v);
                    }
                }
            }

            // Three levels: Show admits every patient, ShowWithoutGroup adds patients in no group,
            // and otherwise only patients linked to the user pass. Both parameters are always set
            // because the query uses both.
            if (principal.AllowedTo(Functionalities.Show))
            {
                sqlParameters.Add("@show", 1);
                sqlParameters.Add("@showWithoutGroup", 0);
            }
            else if (principal.AllowedTo(Functionalities.ShowWithoutGroup))
            {
                sqlParameters.Add("@showWithoutGroup", 1);
                sqlParameters.Add("@show", 0);
            }
            else
            {
                sqlParameters.Add("@showWithoutGroup", 0);
                sqlParameters.Add("@show", 0);
            }

            // A negative department means no department filter; zero or more narrows the patients
            // by their ref_age_group_id.
            if (filterShowDeleted.Department >= 0)
            {
                sqlQueryPatient += " AND (ref_age_group_id = @department)";
                sqlParameters.Add("department", filterShowDeleted.Department);
            }

            // The group part produces the same eight columns as the patient part: status comes
            // from the group, number from document_id, description from the branch name, and date
            // as a "from - to" range in style 104 with '*' for a missing end. Groups need a
            // positive status unless @hidden is set, and the user must be linked to them or hold
            // CreateGroup.
            string sqlQueryPatientGroup = @$"SELECT DISTINCT 'patient_group' as type,
                                            [patGroup].[status] as status, 
                                            [patGroup].[id] as id,
                                            IsPin,
                                            [document_id] as number,
                                            [branch].[name] as description,
                                            COALESCE(convert(nvarchar(MAX), [patGroup].[date_from], 104),'*') 
                                                + ' - ' + COALESCE(convert(nvarchar(MAX), [patGroup].[date_to], 104),'*') as date,
                                            priority 
             	FROM[patient_group] patGroup
             

                -- relacja do słownika, aby mieć nazwę
                INNER JOIN dict_branch branch ON branch.id = patGroup.ref_dict_branch 

                -- relacja grupa pacjentów <-> pracownik                                    
             	LEFT JOIN patient_group_to_employee pgte ON pgte.ref_group = patGroup.id
             
             	-- potrzebne do filtrowania po pacjencie jeśli będę go wyszukiwał
             	LEFT JOIN patient_group_to_patient pgtp ON pgtp.ref_group = patGroup.id
                LEFT JOIN pacjenci pat on pat.id = pgtp.ref_patient
             
             	LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = patGroup.id AND t3.table_name = 'patient_group' AND t3.id_user = @id_user 
             
             	WHERE ( (patGroup.status > 0 OR @hidden = 1) AND (pgte.ref_employee = @id_user OR @has_edit_group = 1))";

            // CreateGroup permission lets the user see all groups, not only those the user is
            // linked to.
            sqlParameters.Add("has_edit_group", principal.AllowedTo(Functionalities.CreateGroup) ? 1 : 0);

            if (filtrText.Length > 0)
            {
                var listSql = new List<string>();

                // A group matches a word through its branch name or through a member patient's
                // first name, last name or pesel. Every word must hold on the same joined row, so
                // all words must match the branch name or one single member.
                listSql.Add("[branch].[name] {1} {0} OR [pat].[imie] {1} {0} OR [pat].[nazwisko] {1} {0} OR [pat].[pesel] {1} {0}");

                if (listSql.Count > 0)
                {
                    var strFiltr = string.Join(" OR ", listSql);

                    for (int i = 0; i < filtrText.Length; i++)
                    {
                        string v = filtrText[i];
                        if (filterShowDeleted.UseLike)
                        {
                            v = "%" + v.Trim() + "%";
                        }

                        sqlQueryPatientGroup += string.Format(" AND ({0} = '' OR " + strFiltr + ")",
                            "@filtr" + i, like);

                        // Set, not added: the patient part adds @filtrN only when a Description
                        // column is configured, and then with this same value.
                        sqlParameters["@filtr" + i] = v;
                    }
                }
            }

            // UNION ALL joins the two parts without a second duplicate check; each part has
            // already applied DISTINCT.
            string command = $"SELECT * FROM ( ({sqlQueryPatient}) UNION ALL ({sqlQueryPatientGroup}) ) as tableResult";

            // The command and its parameters are stored for the base list to run.
            SqlCommand = new SqlCommand(command);
            SqlParameter = sqlParameters;

            return true;
        }

        protected override PatientElementModelView CreateRow(System.Data.DataRow row)
        {
            // The row model reads its fields from the data row, the date included.
            var rowPatient = new PatientElementModelView(this, row);
            // A row's default action is the edit path: a patient opens for edit, a group as its
            // preview. The list view's double click reads no default action: it opens the preview.
            rowPatient.DefaultAction = new DelegateCommand(OpenDocumentInEditMode);
            return rowPatient;
        }

        /// <summary>
        /// The list is cleared first, so repeated calls do not add the buttons twice.
        /// </summary>
        protected override void FillButtonActions()
        {
            ListButtonActions.Clear();

            // The button text comes from the language dictionary, and the button runs the command
            // built in the constructor, so its enabled state follows the Create permission.
            ListButtonActions.Add(new ButtonItem(Controller.LanguageDict.GetText("txt.BridaZa.Patients.CreateNew"))
            {
                Image = "Application.Image.Patient",
                Command = CreateNewPatientCommand
            });

            ListButtonActions.Add(new ButtonItem(Controller.LanguageDict.GetText("txt.BridaZa.Patients.CreateNewGroup"))
            {
                Image = "Application.Image.PatientGroup",
                Command = CreateNewPatientsGroupCommand
            });
        }
    }
}
