/*
 * Drives a window listing study documents ("badania") together with their patients. The filter
 * values live in the signed-in user's settings. Each filter setter saves its value, restarts
 * paging and calls RefreshData, which queues RefreshSqlExecute on the dispatcher.
 * RefreshSqlExecute builds the SQL from ListOfDocumentQuery.Where plus a row limit and a sort,
 * loads the rows into Documents and counts every matching row for the "show more" command. Actions
 * on the selected row go through CheckBlockAndAskQuestion, which locks the study through the
 * session service and returns its database row. The row is then confirmed in an inner message box
 * via Controler.Response("ShwInnerWindow", ...), and the button handler releases the lock with
 * UnBlockStudy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Controls.Primitive;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Principal;
using BridaZa.Database;
using BridaZa.Database.Basics;
using static BridaZa.Database.Patients;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Extensions;
using BridaZa.Documents.ViewModels.ListOfDocuments;
using BridaZa.Documents.Views.ListOfDocument;
using BridaZa.Stuff.Defaults;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.General.Data;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Activity;
using BridaZa.Stuff.Services.Primitive;
using BridaZa.Stuff.Services.Session;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.Documents.ViewModels
{
    public class ListOfDocumentViewModel : BindableBase, IControlCommand, IBookmark, IListOfDocumentFilter
    {
        /// <summary>
        /// Action name passed to bridaZaWindow.ExecuteAction together with the selected study's id,
        /// to open that study's activity.
        /// </summary>
        public const string OPEN_ACTIVITY = "OpenActivityForStudy";
        /// <summary>
        /// Replaces the #QUERY# placeholder. Several study and patient columns share a name, so the
        /// aliases StudyHidden, curImie, curNazwisko and hidden give each one a distinct name in
        /// the result table.
        /// </summary>
        private const string sqlQueryArgs = " badania.id, t2.countWywiad, badania.id_pacjenta, badania.typ_badania, badania.status, badania.imie, " +
                                            "badania.nazwisko, badania.pesel, badania.data_badania, badania.data_urodzenia,badania.wiek_skoryg_brakujace_dni, badania.hidden as StudyHidden, " +
                                            "pacjenci.imie AS curImie, pacjenci.nazwisko AS curNazwisko, badania.ordinal_study_number, pacjenci.hidden as hidden,badania.id_userProtected, badania.przyczynaUsuniecia ";

        /// <summary>
        /// Replaces the #GROUP# placeholder. It lists the same columns in the same order without
        /// aliases, because SQL Server's GROUP BY cannot refer to aliases from the select list.
        /// </summary>
        private const string sqlQueryArgsGroup = " badania.id, t2.countWywiad, badania.id_pacjenta, badania.typ_badania, badania.status, badania.imie, " +
                                            "badania.nazwisko, badania.pesel, badania.data_badania, badania.data_urodzenia,badania.wiek_skoryg_brakujace_dni, badania.hidden, " +
                                            "pacjenci.imie, pacjenci.nazwisko, badania.ordinal_study_number, pacjenci.hidden,badania.id_userProtected, badania.przyczynaUsuniecia ";
        /// <summary>
        /// Set to Collapsed only in the constructor, when the controller is an
        /// IListDocumentPatientInfo. Otherwise it keeps default(Visibility), which is Visible.
        /// </summary>
        protected Visibility showTextFilter;
        private readonly IConnectionProvider connectionProvider;
        private readonly ISessionService sessionService;
        private readonly UserPrincipal principal;
        private readonly IBridaZaWindow bridaZaWindow;
        /// <summary>
        /// Settings key under which ColumnString is stored. It is built in the constructor from the
        /// current column set.
        /// </summary>
        private readonly string settingsColumnConfiguration;
        readonly protected bool showOtherFilters = true;
        bool isActive = true;
        string description = "Umożliwia dostęp do istniejących dokumentów w systemie";

        /// <summary>
        /// Ile kroków głębokości pomijania danych.
        /// </summary>
        int countNextShowMultiplyValue = 1;
        object header;

        readonly protected ObservableCollection<DocumentElementModelView> documents = new ObservableCollection<DocumentElementModelView>();
        readonly protected Dictionary<int, string> schoolYearList = new Dictionary<int, string>();
        readonly protected ObservableCollection<GridViewColumnData> columnNames = new ObservableCollection<GridViewColumnData>();
        readonly protected ObservableCollection<KeyValuePair<string, string>> listOfStatus = new ObservableCollection<KeyValuePair<string, string>>();
        /// <summary>
        /// The queued RefreshSqlExecute call. RefreshData keeps it so that, while it is still
        /// pending, further refresh requests are not queued again.
        /// </summary>
        private DispatcherOperation dispatcherRefreshOperation;
        private DocumentElementModelView currentSelectedRow;

        public DocumentElementModelView CurrentSelectDocument {
            get => currentSelectedRow; set => SetProperty(ref currentSelectedRow, value);
        }

        internal UserPrincipal Principal => principal;

        public IDockWindowController Controler { get; private set; }
        public ReadOnlyObservableCollection<DocumentElementModelView> Documents { get; private set; }
        public ReadOnlyDictionary<int, string> SchoolYearCollection { get; private set; }
        public ReadOnlyObservableCollection<GridViewColumnData> ColumnsCollection { get; set; }
        public ReadOnlyObservableCollection<KeyValuePair<string, string>> ListOfStatus { get; private set; }
        public ICommand ChangeSortCommand { get; private set; }
        public IEnumerable<FilterLimitSearch> FilterLimitSearchCollection => FilterLimitSearch.GetFilterLimitSearchCollection;

        /// <summary>
        /// Total number of rows the current filter matches, from the COUNT query in
        /// RefreshSqlExecute. CanShowNextResult compares it with the number of loaded rows.
        /// </summary>
        private int countPossibleToShowResult = 0;
        public int CountPossibleToShowResult
        {
            get => countPossibleToShowResult; private set => SetProperty(ref countPossibleToShowResult, value);
        }

        public Visibility ShowTextFilterField
        {
            get => showTextFilter;
            private set => SetProperty(ref showTextFilter, value);
        }

        public bool ShowOtherFilterFields => showOtherFilters;

        public object Header
        {
            get => header;
            set => SetProperty(ref header, value);
        }

        /// <summary>
        /// The main list belongs to no patient, group or team to join members to: it has no members
        /// finder, which its view hides while there is none.
        /// </summary>
        public BridaZa.Documents.Features.ListOfDocuments.ViewModels.MemberRelationButton MembersButton => null;

        /// <summary>
        /// Matched against each column's localized HeaderText in IsSortColumn. Sorting applies only
        /// when it is non-null and a column matches.
        /// </summary>
        public object SortColumnHeader { get; set; }
        public ListSortDirection SortColumnDirection { get; set; }

        public int SchoolYear
        {
            // Like every filter here, the value is read straight from the user's settings on each
            // get, so the view model holds no copy of it.
            get => ((IUserIdentity)principal.Identity).Settings.GetValue<int>("StudyListYearSchoolDefault");
            set
            {
                // Setting the same year again does nothing, which avoids a refresh. A new year
                // also switches the date interval to the current school year, and that setter
                // refreshes as well.
                if (value != SchoolYear)
                {
                    SetValue("StudyListYearSchoolDefault", value);
                    StudyListDateInterval = (int)EnumTimeIntervalStudyList.CurYear;
                }
            }
        }

        public int StudyListDateInterval
        {
            get => ((IUserIdentity)principal.Identity).Settings.GetValue<int>("StudyListDateInterval");
            set => SetValue("StudyListDateInterval", value);
        }

        public string TextFilter
        {
            get => ((IUserIdentity)principal.Identity).Settings.GetValue<string>("StudySearchFilterText");
            set => SetValue("StudySearchFilterText", value);
        }

        public bool StudySearchShowDeleted
        {
            get => ((IUserIdentity)principal.Identity).Settings.GetValue<bool>("StudySearchShowDeleted");
            set => SetValue("StudySearchShowDeleted", value);
        }

        public string StudySearchDocumentStatus
        {
            get => ((IUserIdentity)principal.Identity).Settings.GetValue<string>("StudySearchDocumentStatus");
            set => SetValue("StudySearchDocumentStatus", value);
        }

        public string StudySearchDocumentType
        {
            get => ((IUserIdentity)principal.Identity).Settings.GetValue<string>("StudySearchDocumentType");
            set => SetValue("StudySearchDocumentType", value);
        }

        public string ColumnString
        {
            // Stored outside the SetValue path under the per-column-set key, so saving the column
            // layout neither restarts paging nor refreshes the list.
            get => ((IUserIdentity)principal.Identity).Settings.GetValueWithOut<string>(settingsColumnConfiguration);
            set
            {
                ((IUserIdentity)principal.Identity).Settings.SetValueWithOutProperties(settingsColumnConfiguration, value, false);
                RaisePropertyChanged(nameof(ColumnString));
            }
        }

        public DateTime? StudySearchDateFrom
        {
            get => GetDate("StudySearchDateFrom");
            set
            {
                DateTime? dateTo = StudySearchDateTo;
                // An inverted range only produces a warning. The date is still saved below and the
                // list refreshes with it.
                if (value.HasValue && dateTo.HasValue && value.Value > dateTo.Value)
                {
                    MessageBoxModelView mbmv = new MessageBoxModelView("Wprowadzona data od jest późniejsza niż data do.", "Błędny zakres dat badania", MessageBoxButton.OK);
                    mbmv.ButtonAction += Mbmv_ButtonAction;
                    Controler.Response("ShwInnerWindow", mbmv);
                }
                SetDate("StudySearchDateFrom", value);
                if (value.HasValue)
                {
                    // Any non-null date switches the interval mode to a date range. Clearing the
                    // date leaves the mode as it is.
                    StudyListDateInterval = (int)EnumTimeIntervalStudyList.RangeDate;
                }
            }
        }

        public DateTime? StudySearchDateTo
        {
            get => GetDate("StudySearchDateTo");
            set
            {
                DateTime? dateFrom = StudySearchDateFrom;
                if (value.HasValue && dateFrom.HasValue && value.Value < dateFrom.Value)
                {
                    MessageBoxModelView mbmv = new MessageBoxModelView("Wprowadzona data do jest wcześniejsza niż data od.", "Błędny zakres dat badania", MessageBoxButton.OK);
                    mbmv.ButtonAction += Mbmv_ButtonAction;
                    Controler.Response("ShwInnerWindow", mbmv);
                }
                SetDate("StudySearchDateTo", value);
                if (value.HasValue)
                {
                    StudyListDateInterval = (int)EnumTimeIntervalStudyList.RangeDate;
                }
            }
        }

        public bool StudySearchUseLike
        {
            get => ((IUserIdentity)principal.Identity).Settings.GetValue<bool>("StudySearchUseLike");
            set => SetValue("StudySearchUseLike", value);
        }

        public int StudySearchLimit 
        {
            get {
                var limit = ((IUserIdentity)principal.Identity).Settings.GetValue<int>("StudySearchLimit");
                // A stored 0 (none set) is reported as -1, all rows, to bindings and to the
                // query; CanShowNextResult reads the raw setting.
                if (limit == 0)
                    return -1;
                return limit;
            }
            set => SetValue("StudySearchLimit", value);
        }

        /// <summary>
        /// Passing null to "ShwInnerWindow" closes the message box that was shown.
        /// </summary>
        void Mbmv_ButtonAction(object sender, MessageBoxResult e)
        {
            Controler.Response("ShwInnerWindow", null);
        }

        public Prism.Commands.DelegateCommand ShowNextResultCommand { get; private set; }

        string showNextResultText;
        public string ShowNextResultText
        {
            get => showNextResultText; private set => SetProperty(ref showNextResultText, value);
        }
        public string Title => "Lista dokumentów";
        public string Description { get => description; 
            set => SetProperty(ref description, value); }

        public bool IsActive
        {
            get => isActive;
            set => SetProperty(ref isActive, value);
        }
        /// <summary>
        /// The bookmark state simply mirrors IsActive, with no state of its own.
        /// </summary>
        public bool BookmarkIsActive => IsActive;

        /// <summary>
        /// Header is the database column name that RefreshSqlExecute puts after "badania." in ORDER
        /// BY. HeaderText is the localized caption that sorting is matched on. The two pixel-width
        /// columns cannot be sorted.
        /// </summary>
        public static IEnumerable<GridViewColumnData> DefaultColumns {
            get {
                List<GridViewColumnData> gridViewColumnDatas = new List<GridViewColumnData>() { 
                    new GridViewColumnData() { Header = "Ordinal_study_number", GridUnitType = GridUnitType.Star, Width = 1, CanSort = true, CanResize = true },
                    new GridViewColumnData() { Header = "Imie", GridUnitType = GridUnitType.Star, Width = 3, CanSort = true, CanResize = true},
                    new GridViewColumnData() { Header = "Nazwisko", GridUnitType = GridUnitType.Star, Width = 3, CanSort = true, CanResize = true},
                    new GridViewColumnData() { Header = "PESEL", GridUnitType = GridUnitType.Star, Width = 3, CanSort = true, CanResize = true},
                    new GridViewColumnData() { Header = nameof(DocumentElementModelView.Typ_badania), GridUnitType = GridUnitType.Star, Width = 4, CanSort = true, CanResize = true },
                    new GridViewColumnData() { Header = "Data_urodzenia", GridUnitType = GridUnitType.Star, Width = 3, CanSort = true, CanResize = true },
                    new GridViewColumnData() { Header = nameof(DocumentElementModelView.Status), GridUnitType = GridUnitType.Star, Width = 4, CanSort = true, CanResize = true },
                    new GridViewColumnData() { Header = "Data_badania", GridUnitType = GridUnitType.Star, Width = 3, CanSort = true, CanResize = true },
                    new GridViewColumnData() { Header = nameof(DocumentElementModelView.IsProtected), GridUnitType = GridUnitType.Pixel, Width = 120, CanSort = false, CanResize = false },
                    new GridViewColumnData() { Header = nameof(DocumentElementModelView.ButtonsAction), GridUnitType = GridUnitType.Pixel, Width = 120, CanSort = false, CanResize = false }
                };

                foreach (var item in gridViewColumnDatas)
                    item.HeaderText = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, item.Header?.ToString());
                return gridViewColumnDatas;
            }
        }

        /// <summary>
        /// Narrower set used when the list belongs to one patient. The name, PESEL and birth-date
        /// columns are left out.
        /// </summary>
        public static IEnumerable<GridViewColumnData> PatientColumns {
            get {
                List<GridViewColumnData> gridViewColumnDatas = new List<GridViewColumnData>() {
                    new GridViewColumnData() { Header = "Ordinal_study_number", GridUnitType = GridUnitType.Star, Width = 1, CanSort = true, CanResize = true },
                    new GridViewColumnData() { Header = nameof(DocumentElementModelView.Typ_badania), GridUnitType = GridUnitType.Star, Width = 3, CanSort = true, CanResize = true },
                    new GridViewColumnData() { Header = nameof(DocumentElementModelView.Status), GridUnitType = GridUnitType.Star, Width = 3, CanSort = true, CanResize = true },
                    new GridViewColumnData() { Header = "Data_badania", GridUnitType = GridUnitType.Star, Width = 2, CanSort = true, CanResize = true },
                    new GridViewColumnData() { Header = nameof(DocumentElementModelView.IsProtected), GridUnitType = GridUnitType.Pixel, Width = 120, CanSort = false, CanResize = false },
                    new GridViewColumnData() { Header = nameof(DocumentElementModelView.ButtonsAction), GridUnitType = GridUnitType.Pixel, Width = 120, CanSort = false, CanResize = false }
                };

                foreach (var item in gridViewColumnDatas)
                    item.HeaderText = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, item.Header?.ToString());
                return gridViewColumnDatas;
            }
        }

        public ListOfDocumentViewModel(IBridaZaWindow bridaZaWindow, IDockWindowController controler, IConnectionProvider connection, ISessionService session, UserPrincipal userPrincipal, bool showOtherFilters = true, IEnumerable<GridViewColumnData> columns = null)
        {
            connectionProvider = connection;
            sessionService = session;
            principal = userPrincipal;
            Controler = controler;
            ChangeSortCommand = new DelegateCommand<object>(ChangeSortExecute);
            if (columns == null)
            {
                // Whichever set is used, it becomes the fixed column list; nothing later adds
                // columns to or removes them from columnNames.
                columnNames.AddRange(DefaultColumns);
            }
            else
            {
                columnNames.AddRange(columns);
            }

            // The key embeds a GetHashRS value of the joined captions. A list built with
            // DefaultColumns and one built with PatientColumns therefore keep separate
            // ColumnString settings.
            settingsColumnConfiguration = $"ListDocumentSort{string.Join(", ", columnNames.Select(x => x.HeaderText)).GetHashRS()}";

            ColumnsCollection = new ReadOnlyObservableCollection<GridViewColumnData>(columnNames);
            SchoolYearCollection = new ReadOnlyDictionary<int, string>(schoolYearList);
            Documents = new ReadOnlyObservableCollection<DocumentElementModelView>(documents);
            ListOfStatus = new ReadOnlyObservableCollection<KeyValuePair<string, string>>(listOfStatus);
            if (controler is IListDocumentPatientInfo)
            {
                showTextFilter = Visibility.Collapsed;
            }
            this.showOtherFilters = showOtherFilters;
            this.bridaZaWindow = bridaZaWindow;
            // CanShowNextResult both answers CanExecute and refreshes ShowNextResultText. The
            // label therefore updates whenever the command's state is re-queried.
            ShowNextResultCommand = new DelegateCommand( ShowNextResultExecute, CanShowNextResult);
        }

        private void ChangeSortExecute(object obj)
        {
            RefreshSqlExecute();
        }

        private void ShowNextResultExecute()
        {
            // Widens the row limit by one more step. For example, a limit of 50 with the
            // multiplier raised from 2 to 3 fetches TOP(150) on the next refresh.
            countNextShowMultiplyValue++;
            RefreshData();
        }

        private bool CanShowNextResult()
        {
            // Uses the raw setting, not StudySearchLimit, so an unset limit shows as a step of 0.
            // The label receives the rows shown so far (step × multiplier), the total and the step
            // size.
            var countStep = ((IUserIdentity)principal.Identity).Settings.GetValue<int>("StudySearchLimit");
            if (CountPossibleToShowResult > this.Documents.Count)
                ShowNextResultText = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txt.DalbeBex.Control.DataGrid.ShowMoreInfo",
                    (countStep * countNextShowMultiplyValue).ToString(), 
                    CountPossibleToShowResult.ToString(),
                    (countStep).ToString());
            else ShowNextResultText = string.Empty;
            return CountPossibleToShowResult > this.Documents.Count;
        }

        private void CreateListOfStatus()
        {
            listOfStatus.Clear();
            listOfStatus.AddRange(GetListOfStatus());
        }

        /// <summary>
        /// The statuses a list of documents is filtered by (the lists in a window offer the same).
        /// </summary>
        public static List<KeyValuePair<string, string>> GetListOfStatus()
        {
            // The first entry has an empty key and means any status. The other entries pair each
            // status's database code with its full display name.
            List<KeyValuePair<string, string>> template = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("", LanguageDict.GetText("txtAny", null))
            };
            // A state the enum names several times (W_TOKU, Nowe, New ...) is offered once.
            foreach (BadanieStatus status in Enum.GetValues(typeof(BadanieStatus)).Cast<BadanieStatus>().Distinct())
            {
                template.Add(new KeyValuePair<string, string>(BadanieStatusDB.ConvertEnumToString(status), BadanieStatusDB.ConvertEnumToFullName(status)));
            }
            return template;
        }

        private void RefreshSqlExecute()
        {
            using WaitCursor wait = new WaitCursor();
            // Before the list is rebuilt, the selected study's lock is released if an inner window
            // is open over the list.
            if (CurrentSelectDocument != null)
            {
                // Próba zwolnienia zablokowanego badania
                if (Controler.InnerWindow != null)
                {
                    sessionService.UnBlockStudy(CurrentSelectDocument.Id, "badania");
                }
            }

            using SqlCommand sqlCommand = new SqlCommand();
            // Where fills sqlCommand with whatever it needs and returns the select text starting
            // from the column part. That text must contain " FROM ", because the count query below
            // is cut from that point.
            string query = ListOfDocumentQuery.Where(sqlCommand, Controler, this, connectionProvider);
            // The step is the page size times the number of pages requested. For example, 50 × 2
            // gives TOP(100). With the limit read as -1, the product is negative for any
            // multiplier.
            int countStep = StudySearchLimit * countNextShowMultiplyValue;

            string cmdQuery = $"SELECT DISTINCT TOP({countStep}) {query}";

            // StudySearchLimit reads a limit not set (0, a new user's) as -1, all rows, as the
            // list's limit shows it.
            if (countStep < 0)
                cmdQuery = $"SELECT DISTINCT {query}";

            if (SortColumnHeader != null)
            {
                // Finds the column whose caption equals SortColumnHeader and takes its database
                // name. For example, Data_badania descending appends "GROUP BY … ORDER BY
                // badania.Data_badania DESC".
                var nameColumn = columnNames.FirstOrDefault(IsSortColumn)?.Header.ToString();
                if (nameColumn != null)
                {
                    string direction = SortColumnDirection == ListSortDirection.Ascending ? "ASC" : "DESC";
                    cmdQuery += $" GROUP BY #GROUP# ORDER BY badania.{(nameColumn)} {direction}";
                }
                else LogFile.Report(TraceEventType.Error, new Exception($"Brak zdefiniowanej kolumny: {nameColumn}"));
            }

            // Placeholders that appear in the built text are replaced here. #GROUP# appears only
            // if the sort branch above added it.
            cmdQuery = cmdQuery.Replace("#QUERY#", sqlQueryArgs);
            cmdQuery = cmdQuery.Replace("#GROUP#", sqlQueryArgsGroup);

            sqlCommand.CommandText = cmdQuery;
            sqlCommand.Connection = connectionProvider.GetConnection();
            var reader = sqlCommand.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);

            // Reuses the same FROM/WHERE text and the same SqlCommand, so any parameters set by
            // Where apply to the count as well. The total is independent of the TOP limit.
            var pat = "SELECT DISTINCT COUNT(*) " + query.Substring(query.IndexOf(" FROM "));

            sqlCommand.CommandText = pat;
            CountPossibleToShowResult = (int)sqlCommand.ExecuteScalar();

            FillData(dataTable);
            // The row count and the total only change here, so the command must re-check whether
            // more rows can be shown.
            ShowNextResultCommand.RaiseCanExecuteChanged();
        }

        private void FillData(DataTable dt)
        {
            documents.Clear();
            List<DocumentElementModelView> data = new List<DocumentElementModelView>();
            foreach (DataRow row in dt.Rows)
            {
                DocumentElementModelView documentInfo = new DocumentElementModelView(this, row);
                data.Add(documentInfo);
            }
            documents.AddRange(data);
        }

        public void Initialize()
        {
            // Loads the school years and statuses the filters offer, and registers
            // ListOfDocumentsView as this view model's template. It does not load any documents;
            // that happens through RefreshData.
            schoolYearList.AddDictionary(YearSchool.CreateWithAny(connectionProvider), true);
            CreateListOfStatus();
            Controler.AddDataTemplate(typeof(ListOfDocumentViewModel), typeof(ListOfDocumentsView));
            sessionService.Activity.LogActivity(EnumActivity.OpenListOfDocuments, null);
        }

        public void RefreshData()
        {
            // The list is emptied first, even when the refresh is refused for lack of permission
            // or left to an already queued run.
            documents.Clear();
            if (!principal.AllowedTo(Functionalities.ListOfDocument_Show))
            {
                Controler.Response("donthavepermission");
                return;
            }

            // Coalesces bursts of setter calls. For example, changing SchoolYear saves the year
            // and then the interval, and both call RefreshData; while the first run is still
            // pending, the second call is skipped.
            if (dispatcherRefreshOperation != null && dispatcherRefreshOperation.Status == DispatcherOperationStatus.Pending)
                return;

            dispatcherRefreshOperation = Dispatcher.CurrentDispatcher.
                BeginInvoke(DispatcherPriority.Normal, new Action(RefreshSqlExecute));
        }

        public void RefreshContent()
        {
        }

        bool IsSortColumn(GridViewColumnData x)
        {
            // Compares the localized caption, not the database name, with the header the view
            // reports for the clicked column.
            return Equals(x.HeaderText, SortColumnHeader);
        }

        internal void ProtectUnprotectAction()
        {
            if (CurrentSelectDocument == null) return;
            // When a row comes back, the study is locked and its protection is not held by someone
            // else. The callback below must release the lock.
            var row = CheckBlockAndAskQuestion(CheckProtectedUser);

            if (row != null)
            {
                // The question depends on the row just read from the database, not on the cached
                // list item. A set id_userProtected asks about removing protection; an empty one
                // asks about adding it.
                MessageBoxModelView mbmv = new MessageBoxModelView(row["Id_UserProtected"] is int
                    ? LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Protect.Message.UnProtectQuestion")
                    : LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Protect.Message.ProtectQuestion"),
                    LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"), MessageBoxButton.YesNo);
                mbmv.ButtonAction += Mbmv_ButtonActionProtected;
                Controler.Response("ShwInnerWindow", mbmv);
            }
        }

        private void Mbmv_ButtonActionProtected(object sender, MessageBoxResult e)
        {
            if (e == MessageBoxResult.Yes)
            {
                // Re-reads the row and toggles the protection: a set user is cleared to DBNull,
                // and an empty one becomes the current user's id.
                var selectedRow = GetRow(currentSelectedRow.Id);

                if (selectedRow["id_userProtected"] is int)
                    selectedRow["id_userProtected"] = DBNull.Value;
                else selectedRow["id_userProtected"] = ((IUserIdentity)principal.Identity).Id;
                new DocumentTableAdapter(connectionProvider).Update(selectedRow);

                // Copies the saved value back to the list item so its protect button reflects it
                // without a full refresh.
                CurrentSelectDocument.Id_UserProtected = selectedRow["id_userProtected"] as int?;
                CurrentSelectDocument.RefreshCommand();
            }
            Controler.Response("ShwInnerWindow", null);

            // W każdym wypadku (nawet gdy nie kliknięto yes) odblokowuję badanie.
            sessionService.UnBlockStudy(CurrentSelectDocument.Id, "badania");
        }

        private bool CheckProtectedUser(DataRow row)
        {
            var userId = ((IUserIdentity)principal.Identity).Id;
            object rowIdUserProtected = row["id_userProtected"];
            // Protection by the current user passes, so that user can remove it. Protection by
            // another user stops the action and updates the list item with the real owner.
            if (rowIdUserProtected is int x)
            {
                // Jeśli chroniony, przekaż informację kto chroni i odśwież stan ochrony na liście.
                if (x != userId)
                {
                    ShowMessageBoxWithOK(LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Protect.Message.IsProtectBy", principal.GetUsernameById(x)),
                        LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"));
                    CurrentSelectDocument.Id_UserProtected = x;
                    CurrentSelectDocument.RefreshCommand();
                    return false;
                }
            }
            return true;
        }

        internal void ShowDocumentActivity()
        {
            if (CurrentSelectDocument == null) return;

            // Permission is checked against the thread's current principal rather than the
            // principal given to the constructor.
            if (!((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.ListOfDocument_OpenActivity))
            {
                MessageBoxModelView mbm = new MessageBoxModelView(LanguageDict.GetText("txtOpenStudyLackRoleForActivity"), LanguageDict.GetText("txtOpenStudyTitle"), MessageBoxButton.OK);
                mbm.ButtonAction += MbmvAcceptOK;
                Controler.Response("ShwInnerWindow", mbm);
                return;
            }

            bridaZaWindow.ExecuteAction(OPEN_ACTIVITY, new object[] { CurrentSelectDocument.Id });

        }

        private bool CheckDocumentIsDeleted(DataRow row)
        {
            object rowIdUserProtected = row["id_userProtected"];
            // Performs the same ownership check as CheckProtectedUser, but shows the "study is
            // protected" message and releases the lock itself before returning false.
            if (rowIdUserProtected is int x)
            {
                if (x != ((IUserIdentity)principal.Identity).Id)
                {
                    string name = principal.GetUsernameById(x);

                    MessageBoxModelView mbmv = new MessageBoxModelView(LanguageDict.GetText("txtOpenStudyIsProtected", name), LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"), MessageBoxButton.OK);
                    mbmv.ButtonAction += MbmvAcceptOK;
                    Controler.Response("ShwInnerWindow", mbmv);
                    sessionService.UnBlockStudy(CurrentSelectDocument.Id, "badania");
                    return false;
                }
            }
            return true;
        }

        internal void DeleteDocument()
        {
            if (CurrentSelectDocument == null) return;
            var row = CheckBlockAndAskQuestion(CheckDocumentIsDeleted);
            if (row != null)
            {
                // The box carries a text field for the reason. NeedFillDescription asks for it
                // before confirming, and the reason is saved with the deletion.
                MessageBoxModelView mbmv = new MessageBoxWithTextFieldModelView(
                    LanguageDict.GetText("txtOpenStudyDoYouWantDelete"),
                    LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"),
                    MessageBoxButton.YesNo);

                mbmv.ButtonAction += Mbmv_ButtonActionDelete;
                ((MessageBoxWithTextFieldModelView)mbmv).TextForDescription = LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Delete.Message.Description");
                ((MessageBoxWithTextFieldModelView)mbmv).NeedFillDescription = true;
                Controler.Response("ShwInnerWindow", mbmv);
            }
        }

        private void Mbmv_ButtonActionDelete(object sender, MessageBoxResult e)
        {
            // The sender is the box created in DeleteDocument, which is always a
            // MessageBoxWithTextFieldModelView, so the cast holds for this handler.
            var senderMbmvWTFieldMw = (MessageBoxWithTextFieldModelView)sender;

            if (CurrentSelectDocument == null) return;

            // Anulowanie -> odblokuj badanie
            if (e != MessageBoxResult.Yes)
            {
                sessionService.UnBlockStudy(CurrentSelectDocument.Id, "badania");
                // Powrót do okna listy dokumentów
                Controler.Response("ShwInnerWindow", null);
                return;
            }

            // Deletion only hides the study: hidden is set to true, the reason text is stored, and
            // the row stays in the table.
            var badVdm = new DocumentTableAdapter(connectionProvider);
            var vdm = new BridaZa.Database.Documents.badaniaDataTable();
            badVdm.FillByIdBadania(vdm, CurrentSelectDocument.Id);
            if (vdm.Rows.Count == 0) return;
            DataRow row = vdm.Rows[0];
            row["hidden"] = true;
            row["przyczynaUsuniecia"] = senderMbmvWTFieldMw.Description;
            badVdm.Update(row);

            // Badanie jest ukryte, więc i tak zostanie tylko odblokowane
            sessionService.UnBlockStudy(CurrentSelectDocument.Id, "badania");

            Controler.Response("ShwInnerWindow", null);
            // Restarts the load so the hidden study leaves the list, unless the filters include
            // deleted studies.
            RefreshData();
        }

        internal void OpenDocumentInPreviewMode()
        {
            if (CurrentSelectDocument == null) return;
            // Opening is left to the main window, which is told the study id and the mode.
            bridaZaWindow.TaskOpenBadanieAlertWrongMode(CurrentSelectDocument.Id, DocumentOpenMode.Preview);
        }

        internal void OpenDocumentInEditMode()
        {
            if (CurrentSelectDocument == null) return;
            UserPrincipal principal = (UserPrincipal)Thread.CurrentPrincipal;
            var identity = (IUserIdentity)principal.Identity;
            var maxDocumentType = DocumentTypes.ConvertStrCodeToEnum(CurrentSelectDocument.Typ_badania);
            // The permission depends on the document type of the selected row. For example, one
            // user may edit one type and get LackRole or LackCertificate for another.
            var permissionType = principal.HasPermissionForBadanie(maxDocumentType, Functionalities.ListOfDocument_EditDocument);
            switch (permissionType)
            {
                case PermissionType.LackRole:
                    {
                        MessageBoxModelView mbmv = new MessageBoxModelView(LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "EditDocument.AccessDenied"),
                                                    LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"), MessageBoxButton.OK);
                        mbmv.ButtonAction += MbmvAcceptOK;
                        Controler.Response("ShwInnerWindow", mbmv);
                        break;
                    }
                case PermissionType.LackCertificate:
                    {
                        // A missing certificate for the document's own type leads on to the Access
                        // branch in every case. Before that, the type converted with
                        // ConvertToStudy is checked for access.
                        if (principal.HasPermissionForBadanie(DocumentTypes.ConvertToStudy(maxDocumentType), Functionalities.ListOfDocument_EditDocument) == PermissionType.Access)
                            permissionType = PermissionType.Access;
                        goto case PermissionType.Access;
                    }
                case PermissionType.LackLicense:
                    {
                        MessageBoxModelView mbmv = new MessageBoxModelView(LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_ERRORS, "EditDocument.LackLicence"),
                                                    LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"), MessageBoxButton.OK);
                        mbmv.ButtonAction += MbmvAcceptOK;
                        Controler.Response("ShwInnerWindow", mbmv);
                        break;
                    }
                case PermissionType.Access:
                    {
                        // A hidden (deleted) study is never opened for editing, whatever the
                        // permission.
                        if (CurrentSelectDocument.hidden)
                        {
                            MessageBoxModelView mbmv = new MessageBoxModelView(LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "EditDocument.IsHidden"),
                                                        LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"), MessageBoxButton.OK);
                            mbmv.ButtonAction += MbmvAcceptOK;
                            Controler.Response("ShwInnerWindow", mbmv);
                            break;
                        }
                        // Czy badanie jest chronione przez innego użytkownika
                        if (CurrentSelectDocument.Id_UserProtected != null && CurrentSelectDocument.Id_UserProtected != identity.Id)
                        {
                            // Włącz podgląd badania
                            this.OpenDocumentInPreviewMode();
                        }
                        else
                        {
                            // Edit mode is used when nobody protects the study or when the current
                            // user does.
                            bridaZaWindow.TaskOpenBadanieAlertWrongMode(CurrentSelectDocument.Id, DocumentOpenMode.Edition);
                        }
                        break;
                    }
                // Every permission result not handled above shows the "study deleted" message.
                default:
                    {
                        MessageBoxModelView mbmv = new MessageBoxModelView(LanguageDict.GetText("txtOpenStudyStudyDeleted"), LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"), MessageBoxButton.OK);
                        mbmv.ButtonAction += MbmvAcceptOK;
                        Controler.Response("ShwInnerWindow", mbmv);
                        break;
                    }
            }
        }

        /// <summary>
        /// Jeżeli zwróci null, to znaczy, że nie można blokować lub inne problemy z czytaniem bazy danych.
        /// </summary>
        /// <param name="checkFunction">Funkcja sprawdzająca wiersz przed wykonaniem operacji.</param>
        /// <returns></returns>
        internal DataRow CheckBlockAndAskQuestion(Func<DataRow, bool> checkFunction)
        {
            if (CurrentSelectDocument == null) return null;
            // Tries to lock the study in the "badania" table. The status it returns decides
            // whether the action can go on.
            ISessionDataStatus value = sessionService.CheckDocumentAndBlockIt(CurrentSelectDocument.Id, "badania");
            switch (value.Status)
            {
                case SessionDataStatusEnum.Removed:
                    ShowMessageBoxWithOK(LanguageDict.GetText("txtOpenStudyIsDelete"),
                          LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"));
                    break;

                case SessionDataStatusEnum.Locked:
                    // When the lock holder's name is empty, the dialog's title text is shown as
                    // its message.
                    string name = value.UserName.Length > 0 ? LanguageDict.GetText("txtOpenStudyIsEditedBy", value.UserName)
                        : LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title");

                    ShowMessageBoxWithOK(name, LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"));
                    break;

                // The lock is held by this user's own window on the study, which keeps it.
                case SessionDataStatusEnum.LockedMe:
                    ShowMessageBoxWithOK(LanguageDict.GetText("txtOpenStudyIsEditedByMe"),
                         LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"));
                    return null;

                case SessionDataStatusEnum.LockedWorking:
                    // Only in this case did the call just take the lock. The fresh database row is
                    // read so the check sees current data rather than the list's copy.
                    DataRow row = GetRow(CurrentSelectDocument.Id);
                    if (row == null)
                    {
                        ShowMessageBoxWithOK(LanguageDict.GetText("txtOpenStudyCannotFindDocument"), LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"));
                        break;
                    }
                    if (checkFunction(row) == false)
                    {
                        break;
                    }
                    // Returns with the lock still held. The caller's message box handler is
                    // responsible for calling UnBlockStudy.
                    return row;

                default:
                case SessionDataStatusEnum.ErrorInLocked:
                    // Wystąpił problem z odczytem danych
                    break;
            }
            // Every path that gets here releases the lock before returning null: Removed, Locked,
            // a missing row, a failed check, a read error and any other status.
            sessionService.UnBlockStudy(CurrentSelectDocument.Id, "badania");
            return null;
        }

        private void ShowMessageBoxWithOK(string text, string title)
        {
            MessageBoxModelView mbmv = new MessageBoxModelView(text, title, MessageBoxButton.OK);
            mbmv.ButtonAction += MbmvAcceptOK;
            Controler.Response("ShwInnerWindow", mbmv);
        }

        private void MbmvAcceptOK(object sender, MessageBoxResult e)
        {
            Controler.Response("ShwInnerWindow", null);
        }

        private DataRow GetRow(int id)
        {
            DocumentTableAdapter table = new DocumentTableAdapter(connectionProvider);
            var dataTable = new BridaZa.Database.Documents.badaniaDataTable();
            table.FillByIdBadania(dataTable, id);
            if (dataTable.Rows.Count == 0) return null;
            return dataTable.Rows[0];
        }

        DateTime? GetDate(string name)
        {
            // Dates are stored as DateTime ticks, with any negative value meaning no date. For
            // example, -1 gives null, and 0 gives DateTime.MinValue.
            var value = ((IUserIdentity)principal.Identity).Settings.GetValue<long>(name);

            if (value < 0)
                return null;
            return new DateTime(value);
        }

        void SetDate(string name, DateTime? dateTime)
        {
            // Clearing the date stores -1, which GetDate reads back as null.
            long value = -1;

            if (dateTime.HasValue)
            {
                value = dateTime.Value.Ticks;
            }

            ((IUserIdentity)principal.Identity).Settings.SetValue(name, value, false);
            // A changed date restarts paging at one step, raises the setting's name and reloads,
            // in the same way SetValue does.
            countNextShowMultiplyValue = 1;
            RaisePropertyChanged(name);
            RefreshData();
        }

        void SetValue<T>(string name, T value)
        {
            ((IUserIdentity)principal.Identity).Settings.SetValue(name, value, false);
            // Any filter change restarts paging. For example, after two "show more" clicks on a
            // limit of 50, the next filter change loads TOP(50) again instead of TOP(150).
            countNextShowMultiplyValue = 1;
            RaisePropertyChanged(name);
            RefreshData();
        }
    }
}
