/*
 * Backs a patient list dock window with a paged, filterable and sortable list of patient rows read
 * from SQL. The constructor fixes the column set and loads the school-year and patient-group
 * dictionaries. Initialize must run before any refresh, because it creates the filter that every
 * query reads and the patient commands. RefreshData clears the list and queues RefreshSqlExecute
 * on the dispatcher; that method builds a parameterized SELECT from the filter, selection and
 * sort, runs it plus a count query, and refills the documents. The page size times
 * countNextShowMultiplyValue sets how many rows are fetched; a filter change resets the multiplier
 * to one.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Controls.Primitive;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang;
using BridaZa.Authentication.Principal;
using BridaZa.Patients.Controllers.Interface;
using BridaZa.Patients.Features.PatientList.ViewModels;
using BridaZa.Stuff.Defaults;
using BridaZa.Stuff.General.Data;
using BridaZa.Stuff.Providers.Users;
using Prism.Commands;
using Prism.Mvvm;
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
using System.Windows.Threading;
using BridaZa.Patients.Resource.Language;
using BridaZa.Patients.Views;
using System.ComponentModel;

namespace BridaZa.Patients.ViewModels
{
    /// <summary>
    /// Set data for the patient list
    /// </summary>
    public class PatientsListModelView : BindableBase, IControlContent
    {
        /// <summary>
        /// Only the tail of a SELECT: RefreshSqlExecute prefixes "SELECT TOP(n) " or "SELECT ",
        /// appends filter conditions, and later cuts from " FROM " onward to build the count query.
        /// </summary>
        private const string sqlQuery = "* FROM pacjenci WHERE ";
        private readonly IDockWindowPatientControler controller;
        /// <summary>
        /// Settings key for ColumnString; it is built from a hash of the joined column header
        /// texts, so a different column set reads and writes a different stored value.
        /// </summary>
        private readonly string settingsColumnConfiguration;
        protected readonly ObservableCollection<PatientElementModelView> documents = new ObservableCollection<PatientElementModelView>();
        protected readonly Dictionary<int, string> schoolYearList = new Dictionary<int, string>();
        private PatientListFilter filter;
        private readonly UserPrincipal principal;
        /// <summary>
        /// Last queued refresh; RefreshData skips queuing while this is still pending, and
        /// RefreshSqlExecute resets it to null when it starts.
        /// </summary>
        private DispatcherOperation dispatcherRefreshOperation;
        private PatientElementModelView currentSelectedRow;
        private int countPossibleToShowResult;
        private string showNextResultText;
        private bool isActive = true;
        private string description = "Umożliwia dostęp do istniejących dokumentów w systemie";
        /// <summary>
        /// Page multiplier: rows fetched = Filter.CountShowPatient * this value, e.g. a page size
        /// of 50 after two "show next" clicks gives TOP(150).
        /// </summary>
        private int countNextShowMultiplyValue = 1;
        protected readonly Dictionary<int, string> patientGroups;
        protected readonly ObservableCollection<GridViewColumnData> columnNames = new ObservableCollection<GridViewColumnData>();
        protected readonly ObservableCollection<KeyValuePair<string, string>> listOfStatus = new ObservableCollection<KeyValuePair<string, string>>();
        MenuBarModelView IControlContent.BottomMenuBar => null;

        MenuBarModelView IControlContent.TopMenuBar => null;

        IDockWindowController IControlContent.Controller => controller;

        string IControlContent.Title => "";

        public ReadOnlyDictionary<int, string> PatientGroups { get; }
        public PatientElementModelView CurrentSelectPatient
        {
            get { return currentSelectedRow; }
            set { SetProperty(ref currentSelectedRow, value); }
        }
        public PatientListFilter Filter => filter;
        public ICommand CreateNewPatientCommand { get; private set; }
        public ICommand DeletePatientCommand { get; private set; }
        public ICommand EditPatientCommand { get; private set; }
        public ICommand PreviewPatientCommand { get; private set; }
        public ICommand ChangeSortCommand { get; private set; }
        public IEnumerable<object> StatusSources { get => null; }
        public IEnumerable<FilterLimitSearch> CountShowPatientSources { get => FilterLimitSearch.GetFilterLimitSearchCollection; }
        public string ColumnConfig { get; set; }
        public IDockWindowController Controler { get; private set; }

        public ReadOnlyObservableCollection<PatientElementModelView> Documents { get; private set; }
        public ReadOnlyDictionary<int, string> SchoolYearCollection { get; private set; }
        public ReadOnlyDictionary<int, string> PatientGroupCollection { get; private set; }
        public ReadOnlyObservableCollection<GridViewColumnData> ColumnsCollection { get; private set; }

        public int CountPossibleToShowResult
        {
            get { return countPossibleToShowResult; }
            private set { SetProperty(ref countPossibleToShowResult, value); }
        }
        public DelegateCommand ShowNextResultCommand { get; private set; }
        public string ShowNextResultText
        {
            get { return showNextResultText; }
            private set { SetProperty(ref showNextResultText, value); }
        }
        public string Title
        {
            get { return "Lista dokumentów"; }
        }
        public string Description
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
        /// Get or set for filter window
        /// </summary>
        public string ColumnString
        {
            // Both accessors cast the principal's identity to IUserIdentity, so an identity of
            // another type throws InvalidCastException; the setter also raises change notification
            // for the binding.
            get { return ((IUserIdentity)principal.Identity).Settings.GetValueWithOut<string>(settingsColumnConfiguration); }
            set { ((IUserIdentity)principal.Identity).Settings.SetValueWithOutProperties(settingsColumnConfiguration, value, store: false); RaisePropertyChanged(nameof(ColumnString)); }
        }
        /// <summary>
        /// Sort the search result after column
        /// </summary>
        public object SortColumnHeader { get; set; }
        /// <summary>
        /// Sorting Direction
        /// </summary>
        public System.ComponentModel.ListSortDirection SortColumnDirection { get; set; }


        /// <summary>
        /// Columns for patient list
        /// </summary>
        public static IEnumerable<GridViewColumnData> DefaultColumns
        {
            get
            {
                // A new list is built on every read, so callers may change the returned items
                // freely. Header holds the SQL column name used for ORDER BY; HeaderText holds the
                // displayed text. The fixed 66-pixel Buttons column is the only one that cannot be
                // sorted or resized.
                List<GridViewColumnData> result = new List<GridViewColumnData>(){
                    new GridViewColumnData(){ Header = "Id", GridUnitType = GridUnitType.Star,Width=1,CanSort = true, CanResize = true},
                    new GridViewColumnData(){ Header = "Imie", GridUnitType = GridUnitType.Star,Width=3,CanSort = true, CanResize = true},
                    new GridViewColumnData(){ Header = "Nazwisko", GridUnitType = GridUnitType.Star,Width=3,CanSort = true, CanResize = true},
                    new GridViewColumnData(){ Header = "PESEL", GridUnitType = GridUnitType.Star,Width=3,CanSort = true, CanResize = true},
                    new GridViewColumnData(){ Header = "Data_urodzenia", GridUnitType = GridUnitType.Star,Width=3,CanSort = true, CanResize = true},
                    new GridViewColumnData(){ Header = "Created_date", GridUnitType = GridUnitType.Star,Width=3,CanSort = true, CanResize = true},
                    new GridViewColumnData(){ Header = "Sex", GridUnitType = GridUnitType.Star,Width=3,CanSort = true, CanResize = true},
                    new GridViewColumnData(){ Header = "Buttons", GridUnitType = GridUnitType.Pixel,Width=66,CanSort = false, CanResize = false},
                };
                //Pobranie Tłumaczeń
                for (int i = 0; i < result.Count; i++)
                {
                    // Display text is looked up under the list language prefix; a null Header
                    // passes null as the lookup path.
                    result[i].HeaderText = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_LIST, result[i].Header?.ToString());
                }
                return result;
            }
        }

        /// <summary>
        /// When columns is null, the default set is used. Its translated HeaderText values feed
        /// both the settings key and the mapping from sort header to SQL column.
        /// </summary>
        public PatientsListModelView(IDockWindowPatientControler controler, UserPrincipal userPrincipal, IEnumerable<GridViewColumnData> columns= null)
        {
            this.controller = controler;
            principal = userPrincipal;
            if (columns == null)
                columns = DefaultColumns;
            settingsColumnConfiguration = "PatientsListSort" + UniversalFunctions.GetHashRS(string.Join(", ", columns.Select(x => x.HeaderText))).ToString();
            columnNames.AddRange(columns);
            ColumnsCollection = new ReadOnlyObservableCollection<GridViewColumnData>(columnNames);
            // Replaces the field's initial empty dictionary; the read-only wrappers below are made
            // after this, so they wrap the loaded dictionaries.
            schoolYearList = YearSchool.CreateWithAny(controler.ConnectionProvider);

            patientGroups = KDictionaries.DataSources.Dictionaries.CreatePatientGroupDictionary(controler.ConnectionProvider, LanguageDict.GetText("txt.BridaZa.Stuff.AnyChoice"));
            SchoolYearCollection = new ReadOnlyDictionary<int, string>(schoolYearList);
            PatientGroupCollection = new ReadOnlyDictionary<int, string>(patientGroups);
            //Documents
            Documents = new ReadOnlyObservableCollection<PatientElementModelView>(documents);
            //Show next result
            ShowNextResultCommand = new DelegateCommand(ShowNextResultExecute, CanShowNextResult);
            ChangeSortCommand = new DelegateCommand(ChangeSortExecute);
        }

        /// <summary>
        /// Must be called before RefreshData or any query, since filter stays null until here. The
        /// four patient commands are also null until this runs. Registering the data template pairs
        /// this view model type with PatientsListView.
        /// </summary>
        public void Initialize()
        {
            //Filtr
            filter = new PatientListFilter(controller.UserSetting);
            filter.Load();
            // Every filter change resets paging and reloads through Filter_ValueChanged.
            filter.ValueChanged += Filter_ValueChanged;

            //Delegat commend
            CreateNewPatientCommand = new DelegateCommand<object>(CreateNewPatientExecute, CanCreateNewPatient);
            DeletePatientCommand = new DelegateCommand<object>(DeletePatientExecute, CanDeletePatient);
            EditPatientCommand = new DelegateCommand<object>(EditPatientExecute, CanEditPatient);
            PreviewPatientCommand = new DelegateCommand<object>(PreviewPatientExecute, CanPreviewPatient);


            controller.AddDataTemplate(typeof(PatientsListModelView), typeof(PatientsListView));
        }
        /// <summary>
        /// RefreshData clears the list, so the next query reloads all rows with the larger TOP
        /// rather than appending only the new page.
        /// </summary>
        private void ShowNextResultExecute()
        {
            countNextShowMultiplyValue++;
            RefreshData();
        }
        /// <summary>
        /// Besides answering CanExecute, this sets ShowNextResultText. Example with page 50 and 120
        /// matches: multiplier 1 shows 50 of 120 with 50 more; multiplier 2 shows 100 of 120 with
        /// min(50, 20) = 20 more; multiplier 3 gives 150, which is not below 120, so the text is
        /// empty. A page size of zero or less also leaves it empty.
        /// </summary>
        private bool CanShowNextResult()
        {
            if (CountPossibleToShowResult > Filter.CountShowPatient * countNextShowMultiplyValue && Filter.CountShowPatient > 0)
                ShowNextResultText = LanguageDict.GetText("txt.DalbeBex.Control.DataGrid.ShowMoreInfo", (Filter.CountShowPatient * countNextShowMultiplyValue).ToString(), CountPossibleToShowResult.ToString(), Math.Min(Filter.CountShowPatient, CountPossibleToShowResult - Filter.CountShowPatient * countNextShowMultiplyValue).ToString());
            else
                ShowNextResultText = string.Empty;

            // Enabled only while the total match count exceeds the rows loaded.
            return CountPossibleToShowResult > this.Documents.Count;
        }
        private void AddToQuery(ref string query, string param)
        {
            query += " AND (" + param + ")\n";
        }
        /// <summary>
        /// Sort the list
        /// </summary>
        private void ChangeSortExecute()
        {
            RefreshSqlExecute();
        }
        /// <summary>
        /// Sql refresh command
        /// </summary>
        private void RefreshSqlExecute()
        {
            using (WaitCursor wait = new WaitCursor())
            {
                // Cleared first so a RefreshData call made after this point can queue a fresh run.
                dispatcherRefreshOperation = null;
                using (SqlCommand command = new SqlCommand())
                {
                    string selectAll = sqlQuery;
                    string operatorSql = Filter.UseLike ? "LIKE " : "=";

                    // SQL AND binds tighter than OR, so the selected patient's row matches
                    // whatever the later filter conditions say, and the selection stays in the
                    // list.
                    if (this.CurrentSelectPatient != null && this.CurrentSelectPatient.Id >= 0)
                    {
                        selectAll += " (id = @id) OR ";
                        command.Parameters.AddWithValue("@id", this.CurrentSelectPatient.Id);
                    }
                    // A false ShowDeleted sends bit 0, leaving only hidden = 0 rows; true also
                    // admits hidden = 1.
                    selectAll += "(hidden = 0 OR hidden = @hidden)";
                    command.Parameters.AddWithValue("@hidden", this.Filter.ShowDeleted);
                    #region Query Filter
                    //Imie, Nazwisko, Przyczyna usuniecia, Pesel
                    int index = 0;
                    // Each space-separated word adds its own AND group with its own parameter
                    // (@filtr0, @filtr1, ...), so "Jan Kowalski" needs both words to match at
                    // least one of first name, surname, deletion reason or PESEL. With UseLike,
                    // each word is wrapped as %word%.
                    foreach (string text in Filter.TextFilter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        //Jeżeli użyto LIKE 
                        string filterText = text;
                        if (Filter.UseLike) filterText = "%" + filterText.Trim() + "%";
                        selectAll += string.Format(" AND ({0} = ''  OR imie {1} {0}  OR nazwisko {1} {0} OR przyczynaUsuniecia {1} {0} OR pesel {1} {0})",
                            "@filtr" + index.ToString(), operatorSql);
                        command.Parameters.AddWithValue("@filtr" + index.ToString(), filterText);
                        index++;
                    }
                    //Filtr Grupy wiekowej
                    if (filter.Department >= 0)
                    {
                        selectAll += " AND (ref_age_group_id = @department)";
                        command.Parameters.AddWithValue("department", filter.Department);
                    }
                    #endregion
                    // Example: page size 50 with multiplier 2 gives SELECT TOP(100). A negative
                    // page size drops TOP and fetches every match; zero gives TOP(0).
                    string query = string.Format("SELECT TOP({0}) {1}", Filter.CountShowPatient * countNextShowMultiplyValue, selectAll);
                    if (Filter.CountShowPatient < 0)
                        query = "SELECT " + selectAll;
                    //Sortowanie
                    if (this.SortColumnHeader != null)
                    {
                        // The view supplies the displayed header, which is mapped back through
                        // HeaderText to the Header column name. With no match, an error is logged
                        // and no ORDER BY is added.
                        string sortHeaderString = columnNames.FirstOrDefault(g => object.Equals(g.HeaderText, SortColumnHeader))?.Header?.ToString();
                        if (sortHeaderString != null)
                        {
                            string sortDirection = SortColumnDirection == ListSortDirection.Descending ? "DESC" : "ASC";
                            query += " ORDER BY " + sortHeaderString + " " + sortDirection;
                        }
                        else
                        {
                            LogFile.Report(TraceEventType.Error, new Exception("Brak zdefiniowanej kolumny: " + sortHeaderString));
                        }
                    }
                    command.CommandText = query;
                    command.Connection = this.controller.ConnectionProvider.GetConnection();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        DataTable dt = new DataTable();
                        dt.Load(reader);

                        // Reuses the same parameters and WHERE text without TOP or ORDER BY, so
                        // the count is the full number of matches used for paging.
                        string sqlLike = "SELECT DISTINCT COUNT(*) " + selectAll.Substring(selectAll.IndexOf(" FROM "));
                        command.CommandText = sqlLike;
                        CountPossibleToShowResult = (int)command.ExecuteScalar();

                        FillData(dt);
                        // Re-evaluates CanShowNextResult, which also refreshes ShowNextResultText
                        // with the new total.
                        ShowNextResultCommand.RaiseCanExecuteChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Builds every row model before touching the bound collection, so it is cleared and
        /// refilled in one step after all rows convert; one PatientElementModelView per DataRow.
        /// </summary>
        private void FillData(DataTable dt)
        {
            List<PatientElementModelView> newlist = new List<PatientElementModelView>();
            foreach (DataRow dtRow in dt.Rows)
            {
                PatientElementModelView d = new PatientElementModelView(dtRow);
                newlist.Add(d);
            }
            this.documents.Clear();
            this.documents.AddRange(newlist);

        }
        /// <summary>
        /// Refresh data from sql
        /// </summary>
        [STAThread]
        public void RefreshData()
        {
            filter.Load();
            this.documents.Clear();
            if (dispatcherRefreshOperation != null && dispatcherRefreshOperation.Status == DispatcherOperationStatus.Pending)
                return;
            dispatcherRefreshOperation = Dispatcher.CurrentDispatcher.BeginInvoke(new Action(RefreshSqlExecute), DispatcherPriority.Loaded);
        }

        public void RefreshContent()
        {

        }

        /// <summary>
        /// A changed filter starts again from the first page.
        /// </summary>
        private void Filter_ValueChanged(object sender, EventArgs e)
        {
            countNextShowMultiplyValue = 1;
            RefreshData();
        }

        /// <summary>
        /// Sends the same "prevPatient" response key as preview after writing a console message.
        /// </summary>
        private void EditPatientExecute(object sender)
        {
            System.Console.WriteLine("Nie ma obsługi edycji z tego miejsca jeszcze.");
            // The controller decides what each response key opens; this view model only passes the
            // key.
            this.controller.Response("prevPatient");
        }
        private void PreviewPatientExecute(object sender)
        {
            this.controller.Response("prevPatient");
        }
        private void DeletePatientExecute(object sender)
        {
            this.controller.Response("deletePatient");
        }
        private void CreateNewPatientExecute(object sender)
        {
            this.controller.Response("newPatient");
        }

        /// <summary>
        /// Edit needs only a selected row. The create, preview and delete checks below need a right
        /// of the thread's current principal, not of the principal given to the constructor.
        /// </summary>
        private bool CanEditPatient(object sender)
        {
            return this.CurrentSelectPatient != null;
        }
        private bool CanCreateNewPatient(object sender)
        {
            // Checks the add-patient right; preview and delete check their own rights the same
            // way.
            return (Thread.CurrentPrincipal as UserPrincipal).AllowedTo(Functionalities.DodawaniePacjenta);
        }
        private bool CanPreviewPatient(object sender)
        {
            return (Thread.CurrentPrincipal as UserPrincipal).AllowedTo(Functionalities.PodgladPacjenta);
        }
        private bool CanDeletePatient(object sender)
        {
            return (Thread.CurrentPrincipal as UserPrincipal).AllowedTo(Functionalities.UsuwaniePacjenta);
        }

    }
}
