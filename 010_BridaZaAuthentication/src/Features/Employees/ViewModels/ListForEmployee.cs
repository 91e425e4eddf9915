/*
 * Lists what is tied to one employee: linked patients, patient groups, employee teams and noted
 * documents, shown as rows of a document list. SameExecute builds a UNION of four SELECTs and
 * wraps it in an outer SELECT. AddOtherParameter then appends the WHERE condition and binds every
 * filter parameter before the query runs on one pooled connection. A second query per row applies
 * the study-status filter, unneeded columns and repeated (Type, id) pairs are dropped, and the
 * table goes to SortAndFillResult. Deletion asks for confirmation first, and for non-document rows
 * a Yes removes the membership through MemberRepository.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DalbeBex.Common;
using DalbeBex.Common.Extensions;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Controls.Primitives.GridViews;
using DalbeBex.DataExchange.DataAccess;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Controllers;
using BridaZa.Database.Common;
using BridaZa.Database.Schemas.Entities.Documents;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.Features.Trees.Metadatas;
using BridaZa.Documents.ViewModels;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Documents.ViewModels.Converters;
using BridaZa.Documents.ViewModels.ListOfDocuments;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Authentication.Resources.Language;
using Newtonsoft.Json.Linq;
using BridaZa.Documents.Features.ListOfDocuments.ViewModels;

namespace BridaZa.Authentication.Features.Employees.ViewModels
{
    /// <summary>
    /// Document list bound to one employee, whose id is idUser. It also acts as a bookmark through
    /// IBookmark, with BookmarkIsActive and Description.
    /// </summary>
    public class ListForEmployee : ListDocumentsViewModel<DocumentElementViewModel>, IBookmark
    {
        public bool CanShowInactive
        {
            // This is a cast with "as": without an IBridaZaPrincipal on the thread the cast gives
            // null and the call throws NullReferenceException.
            get => (Thread.CurrentPrincipal as IBridaZaPrincipal).AllowedTo(Functionalities.KartyPoufneBlokada); // -- uprawnienie 607
        }

        private const string VIEW_NAME = "v_document_list";

        /// <summary>
        /// Backing field for ShowTextFilterField; its default value is Visibility.Visible until the
        /// constructor collapses it.
        /// </summary>
        protected Visibility showTextFilter;
        /// <summary>
        /// Starts as true but is readonly, so only the constructor can change it; the constructor
        /// overwrites it with its showOtherFilters argument.
        /// </summary>
        protected readonly bool showOtherFilters = true;

        private long idUser;
        private bool isActive = true;
        private string description = "Umożliwia dostęp do wszystkich dokumentów pracownika";

        private int countPossibleToShowResult;
        public int CountPossibleToShowResult
        {
            get => countPossibleToShowResult; 
            private set => SetProperty(ref countPossibleToShowResult, value);
        }

        public bool ShowOtherFilterFields => showOtherFilters;
        /// <summary>
        /// Collapsed by the constructor when the controller implements IListDocumentPatientInfo;
        /// otherwise it stays visible.
        /// </summary>
        public Visibility ShowTextFilterField
        {
            get => showTextFilter;
            private set => SetProperty(ref showTextFilter, value);
        }

        private void Mbmv_ButtonAction(object sender, MessageBoxResult e)
        {
            Controller.Response("ShowInnerWindow", null);
        }

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        /// <summary>
        /// Starts active because isActive is initialised to true.
        /// </summary>
        public bool BookmarkIsActive
        {
            get => isActive;
            set => SetProperty(ref isActive, value);
        }

        private IEnumerable<GridViewColumnData> _columns;

        /// <summary>
        /// Builds a new list on every get, so callers may change the result without affecting later
        /// reads. Each Header doubles as a key. SameExecute keeps a result column only if its name
        /// matches a header case-insensitively, so "Number", "IsPin", "Description", "Type",
        /// "Status", "Priority" and "Date" line up with the query's output names. "ButtonsAction"
        /// has no SQL column.
        /// </summary>
        public static new IEnumerable<GridViewColumnData> DefaultColumns
        {
            get
            {
                List<GridViewColumnData> collumns = new List<GridViewColumnData>()
                {
                    new GridViewColumnData()
                    {
                        Header = "Number",
                        GridUnitType = GridUnitType.Star,
                        Width = 1,
                        CanSort = true,
                        CanResize = true,
                    },
                    new GridViewColumnData()
                    {
                        Header = "IsPin",
                        Icon = "IconPin",
                        GridUnitType = GridUnitType.Pixel,
                        Width = 40,
                        CanSort = true,
                        CanResize = false,
                    },
                    new GridViewColumnData()
                    {
                        Header = "Description",
                        GridUnitType = GridUnitType.Star,
                        Width = 4,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Type",
                        GridUnitType = GridUnitType.Star,
                        Width = 4,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Status",
                        GridUnitType = GridUnitType.Star,
                        Width = 4,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Priority",
                        GridUnitType = GridUnitType.Star,
                        Width = 4,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "Date",
                        GridUnitType = GridUnitType.Star,
                        Width = 4,
                        CanSort = true,
                        CanResize = true
                    },
                    new GridViewColumnData()
                    {
                        Header = "ButtonsAction",
                        GridUnitType = GridUnitType.Pixel,
                        Width = 120,
                        CanSort = false,
                        CanResize = false
                    }
                };

               // Only text columns get a translated HeaderText, so the icon column "IsPin" keeps
               // no text. For example, "Number" becomes
               // LanguageDict.GetTextPath(LANGUAGE_PREFIX_LIST, "Number").
               foreach (GridViewColumnData dataHeader in collumns)
                    if (string.IsNullOrEmpty(dataHeader.Icon))
                        dataHeader.HeaderText = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_LIST, dataHeader.Header?.ToString());

                return collumns;
            }
        }

        /// <summary>
        /// Kinds of object that can be linked to the employee. RefreshData passes this sequence to
        /// MemberRelationButton, and Mbmv_DeleteMember handles the same three kinds when unlinking.
        /// </summary>
        protected override IEnumerable<Type> SupportTypeOfFinder
        {
            get
            {
                yield return typeof(ObjectFinderPatient);
                yield return typeof(ObjectFinderPatientGroup);
                yield return typeof(ObjectFinderEmployeeTeam);
            }
        }

        /// <summary>
        /// The order in the constructor is fixed. The base constructor runs first, then the title,
        /// pins, columns and filter are set. The filter draws its saved state from the principal
        /// identity's Settings.
        /// </summary>
        public ListForEmployee(IBridaZaWindow bridaZaWindow, IDockWindowControllerWithListOfDocument controller,
            IDatabaseProvider databaseProvider, ISessionService session, IBridaZaPrincipal bridaZaPrincipal,
            long idUser, bool showOtherFilters = true, IEnumerable<GridViewColumnData> columns = null) :
            base(bridaZaWindow, session, controller)
        {
            this.idUser = idUser;

            Title = LanguageDict.GetText(@"txt.BridaZa.Documents.Employees.Title");

            ListPin = new ListPin(databaseProvider);
            // A null columns argument falls back to DefaultColumns; GetColumnsData returns
            // whatever is stored here.
            _columns = columns ?? DefaultColumns;

            Filter = new ListOfDocumentFilterViewModel("Documents", ((IUserIdentity)bridaZaPrincipal.Identity).Settings, databaseProvider)
            {
                TextFilterHint = LanguageDict.GetText(@"txt.BridaZa.Documents.List.Filter.HintText.Document")
            };

            // Hides the free-text filter when this list is shown inside a patient-info controller.
            if (controller is IListDocumentPatientInfo)
                ShowTextFilterField = Visibility.Collapsed;

            // Assigned last, but it is only read through ShowOtherFilterFields, so the position
            // does not affect construction.
            this.showOtherFilters = showOtherFilters;
        }

        protected override IEnumerable<GridViewColumnData> GetColumnsData()
        {
            return _columns;
        }

        /// <summary>
        /// The primary finder is an ObjectFinderEmployee over a fresh EmployeeData. Only its Id is
        /// filled, from idUser cast to int.
        /// </summary>
        protected override IObjectFinderElement GetObjectFinderPrimary()
        {
            var datas = new EmployeeData();
            datas.Id = (int)idUser;
            return new ObjectFinderEmployee(datas);
        }

        private static void AddAndToQuery(ref string query, string param)
        {
            if (!string.IsNullOrEmpty(query))
                query += @" AND ";

            query = query + @" (" + param + @")" + "\n";
        }

        private static void AddOrToQuery(ref string query, string param)
        {
            if (!string.IsNullOrEmpty(query))
                query += @" OR ";

            query = query + @" (" + param + @")" + "\n";
        }

        /// <summary>
        /// Inserts at index 0, so an element added here appears at the top of Documents ahead of
        /// loaded rows.
        /// </summary>
        public override void AddElementToList(IObjectFinderElement element)
        {
            DocumentTypesConverters converter = new DocumentTypesConverters();

            string typeElement = element.GetType().Name.SubStringSTAAD(@"ObjectFinder".Length).ToPascalCaseFromSnakeCase(); // Sprawdzam, do kogo przynależy dokument

            DocumentElementViewModel docVM = new DocumentElementViewModel(this, element, Controller.LanguageDict);

            Documents.Insert(0, docVM);
        }

        /// <summary>
        /// The name of the modification-date column. SameExecute adds this column to the result
        /// when the query does not return it.
        /// </summary>
        protected override string GetDefaultSortColumnName()
        {
            return @"Doc_last_mod";
        }

        protected override bool PrepareSqlCommand()
        {
            ListOfDocumentFilterViewModel filter = Filter as ListOfDocumentFilterViewModel;

            string columns = string.Join(@", ", ColumnsCollection.Where(x => x.CanSort).Select(x => x.Header));
            var valuesDatabaseFromListFilters = new Dictionary<string, object>();

            var parameters = "";
            var declares = "";
            foreach (var item in valuesDatabaseFromListFilters)
            {
                var dbType = DatabaseTypesConverter.GetDbType(item.Value.GetType());

                declares += $"declare @{item.Key} {dbType},";
                declares += $"set @{item.Key} = {item.Value},";
            }

            string sqlCmd = $"exec sp_executesql N'{declares} {parameters}'";

            SqlCommand = new SqlCommand(sqlCmd);
            SqlCommand.CommandType = CommandType.Text;

            return true;
        }

        /// <summary>
        /// Builds, runs and post-filters the employee list query. Every exception is logged and
        /// swallowed, and IsRefreshing is reset in all cases.
        /// </summary>
        protected override void SameExecute(Dispatcher dispatcher)
        {
            // First branch: patients linked through patient_employee. The LEFT JOINs to studies,
            // cards and documents exist only so the @documentType, @documentCards and date
            // parameters can test them, and DISTINCT folds the extra rows they create. Status is 1
            // - hidden. The date shown is the birth date in style 104 (dd.mm.yyyy). @hidden = 1
            // also lets rows with pac.hidden = 1 through. The pin join uses the logged-in user,
            // not the listed employee.
            string sqlMainQuery = @"SELECT DISTINCT
		              pac.id as id
                    , CAST(pac.id as nvarchar(max)) as number
                    , t3.IsPin as isPin -- Pinezka	 
		            , pac.imie + ' ' + pac.nazwisko as description -- Nazwa 
		            , 'pacjenci' as Type -- Typ(jest to w BridaZa enum)
		            , (1 - pac.hidden) as status
                    , NULL as priority
                    , convert(nvarchar(MAX), pac.data_urodzenia, 104) as Date
                    , NULL as DocumentTypeSymbol 
				    , NULL as Typ_badania

	            FROM pacjenci pac -- pacjenci
					INNER JOIN patient_employee pe ON pe.ref_patient = pac.id
		            -- pinezka
                    LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = pac.id AND t3.table_name = 'pacjenci' AND t3.id_user = @id_user					
                    
                    -- szukam badania, abym mógł zastosować filtr
                    LEFT JOIN badania bad ON bad.id_pacjenta = pac.id
                    LEFT JOIN karta_main km ON km.id_badania = bad.id
                    LEFT JOIN karta_korp_w kw ON kw.id_karty = km.id
                    
                    LEFT JOIN document_to_patient dtp ON dtp.ref_patient = pac.id
                    LEFT JOIN document doc ON doc.id = dtp.ref_document

                WHERE (pac.hidden = 0 OR pac.hidden = @hidden) AND (pe.ref_employee = @id_employee)
                    AND (bad.typ_badania = @documentType OR doc.document_type = @documentType OR @documentType = '') AND (@documentCards = ''  OR kw.id is not null) 
                    AND ((@dateFrom is NULL OR @dateFrom <= pac.data_urodzenia OR @dateFrom <= bad.data_badania OR @dateFrom <= doc.date_create) 
                    AND (@dateTo is NULL OR @dateTo >= pac.data_urodzenia OR @dateTo >= bad.data_badania OR @dateTo >= doc.date_create)) ";

            // Second branch: patient groups where the employee appears in
            // patient_group_to_employee. Date is "from - to" with '*' for a missing end. The date
            // test is an overlap: a group running from day 10 to day 40 is kept for @dateFrom =
            // day 30 with @dateTo NULL, because 30 <= 40. Requiring @documentCards = '' removes
            // all groups when the card filter is chosen.
            sqlMainQuery += " UNION SELECT DISTINCT \r\n\t\t              pg.id as id\r\n                    , pg.document_id as number\r\n                    , t3.IsPin as isPin -- Pinezka\t \r\n\t\t            , db.name as description -- Nazwa \r\n\t\t            , 'patient_group' as Type -- Typ(jest to w BridaZa enum)\r\n\t\t            , pg.status as status                    \r\n                    , pg.priority as priority\r\n                    , COALESCE(convert(nvarchar(MAX), [pg].[date_from], 104),'*') \r\n                                                + ' - ' + COALESCE(convert(nvarchar(MAX), [pg].[date_to], 104),'*') as date\r\n                    , NULL as DocumentTypeSymbol \r\n\t\t\t\t    , NULL as Typ_badania\r\n\t\t\t\t\r\n\t            FROM patient_group pg -- pacjenci\r\n\t\t\t\t\tINNER JOIN dict_branch db ON pg.ref_dict_branch = db.id\r\n\r\n\t\t\t\t\tINNER JOIN patient_group_to_employee pgte ON pgte.ref_group = pg.id\r\n\r\n\t\t            -- pinezka\r\n                    LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = pg.id AND t3.table_name = 'patient_group' AND t3.id_user = @id_user\t\t\t\t\t\r\n                    LEFT JOIN document_to_patient_group dtpg ON dtpg.ref_group = pg.id\r\n                    LEFT JOIN document doc ON doc.id = dtpg.ref_document\r\n\r\n                WHERE (pg.status > 0 OR @hidden = 1) AND (pgte.ref_employee = @id_employee) AND (doc.document_type = @documentType OR @documentType ='') AND (@documentCards = '')\r\n                    AND ((@dateFrom is NULL OR @dateFrom <= pg.date_to) AND (@dateTo is NULL OR @dateTo >= pg.date_from))";
            // Third branch: employee teams, built the same way as the group branch from
            // employee_team_to_employee and dict_employee_team. It has the same status, overlap
            // date and card rules.
            sqlMainQuery += " UNION SELECT DISTINCT \r\n\t\t              et.id as id\r\n                    , et.document_id as number\r\n                    , t3.IsPin as isPin -- Pinezka\t \r\n\t\t            , det.name as description -- Nazwa \r\n\t\t            , 'employee_team' as Type -- Typ(jest to w BridaZa enum)\r\n\t\t            , et.status as status    \r\n                    , et.priority as priority\r\n                    , COALESCE(convert(nvarchar(MAX), [et].[date_from], 104),'*') \r\n                                                + ' - ' + COALESCE(convert(nvarchar(MAX), [et].[date_to], 104),'*') as date\r\n                    , NULL as DocumentTypeSymbol \r\n\t\t\t\t    , NULL as Typ_badania\r\n\t\t\t\t\r\n\t            FROM employee_team et -- pacjenci\r\n\t\t\t\t\tINNER JOIN dict_employee_team det ON det.id = et.ref_dict_employee_team\r\n\r\n\t\t\t\t\tINNER JOIN employee_team_to_employee ette ON ette.ref_team = et.id\r\n\r\n\t\t            -- pinezka\r\n                    LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = et.id AND t3.table_name = 'employee_team' AND t3.id_user = @id_user\t\t\t\t\t\r\n\r\n                    LEFT JOIN document_to_employee_team dtet ON dtet.ref_team = et.id\r\n                    LEFT JOIN document doc ON doc.id = dtet.ref_document\r\n\r\n                WHERE (et.status > 0 OR @hidden = 1) AND (ette.ref_employee = @id_employee) AND (doc.document_type = @documentType OR @documentType ='') AND (@documentCards = '')\r\n                    AND ((@dateFrom is NULL OR @dateFrom <= et.date_to) AND (@dateTo is NULL OR @dateTo >= et.date_from))";
            // Fourth branch: documents that have a note and a document_to_employee link of
            // relation_type 3. Status is (1 - hidden) * status, so a hidden document shows 0. The
            // date shown and tested is date_edit. @documentType is not applied here, only the
            // empty-card condition.
            sqlMainQuery += " UNION \r\n                        SELECT DISTINCT \r\n                            d.id,\r\n                            d.document_id as number,\r\n                            t3.IsPin as isPin,\r\n                            dn.description as description, \r\n                            'document' as Type,\r\n                            ((1-d.hidden)*d.status) as status,\r\n                            d.priority as priority,\r\n                            convert(nvarchar(MAX), d.date_edit, 104) as date,\r\n                            d.document_type as DocumentTypeSymbol,\r\n                            d.document_type as Typ_badania \r\n                FROM document d\r\n                INNER JOIN document_note dn ON dn.ref_document = d.id\r\n                INNER JOIN document_to_employee de ON de.ref_employee = @id_employee AND de.ref_document = d.id AND de.relation_type = 3                             \r\n                LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = d.id AND t3.table_name = 'document' \r\n                    AND t3.id_user = @id_user \r\n                WHERE (d.hidden = 0 OR d.hidden = @hidden) AND (@documentCards = '')\r\n                    AND ((@dateFrom is NULL OR @dateFrom <= d.date_edit) AND (@dateTo is NULL OR @dateTo >= d.date_edit))";

            // Per-row query, run below with each result row's id used as @idPacjenta.
            string stringQueryStatus = "SELECT Status FROM Badania Where id_pacjenta = @idPacjenta";

            // Wrapping the UNION lets the appended WHERE refer to its output names, such as
            // description. Those names come from the first SELECT. The string ends in "WHERE ",
            // and AddOtherParameter always appends a condition, (1 = 1) when there is no text
            // filter.
            sqlMainQuery = "SELECT * FROM (" + sqlMainQuery + ") as groups WHERE ";

            try
            {
                DataTable aun_table;

                // One connection serves both the main query and the per-row status queries, and it
                // is disposed after the status pass.
                using (var db = DatabaseProvider.DatabaseUseFactory.Use())
                {
                    SqlCommand sqlCmdMain = new SqlCommand()
                    {
                        Connection = db.Connection
                    };

                    IBridaZaPrincipal userPrincipal = Thread.CurrentPrincipal as IBridaZaPrincipal;
                    // @id_user selects the current user's pins, while @id_employee selects whose
                    // items are listed.
                    sqlCmdMain.Parameters.Add(new SqlParameter(@"id_user", userPrincipal.UserIdentity.Id));

                    sqlCmdMain.Parameters.Add(new SqlParameter(@"id_employee", this.idUser));
                    // Deleted or inactive rows are included only when the filter asks for them and
                    // the user also holds the permission in CanShowInactive.
                    sqlCmdMain.Parameters.Add(new SqlParameter(@"hidden", Filter.ShowDeleted && CanShowInactive));
                    sqlCmdMain.Parameters.Add(new SqlParameter(@"can_edit_group", (Principal.AllowedTo(Functionalities.WybraneWidokiEdycja) ? 1 : 0)));
                    // This call must come before CommandText is set. It appends the WHERE text and
                    // adds @filtrN, @documentType, @documentCards, @dateFrom and @dateTo, all of
                    // which the query references.
                    sqlMainQuery = AddOtherParameter(sqlMainQuery, sqlCmdMain);
                    sqlCmdMain.CommandText = sqlMainQuery;
                    using (var reader = sqlCmdMain.ExecuteReader())
                    {
                        aun_table = new DataTable();
                        aun_table.Load(reader);
                    }

                    // Nie ma kolumny daty modyfikacji
                    if (!aun_table.Columns.Contains(@"Doc_last_mod"))
                        aun_table.Columns.Add(new DataColumn(@"Doc_last_mod", typeof(DateTime)) { AllowDBNull = true });

                    if (!aun_table.Columns.Contains(@"status"))
                        aun_table.Columns.Add(new DataColumn(@"status", typeof(string)) { AllowDBNull = true });

                    // Brings every row to Unchanged. Delete in the loop below then only marks a
                    // row, rather than removing it from Rows while the collection is being
                    // enumerated.
                    aun_table.AcceptChanges();

                    // Runs one extra query per row, so a result of N rows costs N more round trips
                    // on the same connection.
                    foreach (DataRow item in aun_table.Rows)
                    {
                        SqlCommand sqlCmdMainIn = new SqlCommand();
                        sqlCmdMainIn.CommandText = stringQueryStatus;
                        sqlCmdMainIn.Connection = db.Connection;
                        sqlCmdMainIn.Parameters.Add(new SqlParameter(@"idPacjenta", item["id"]));

                        using (var readerin = sqlCmdMainIn.ExecuteReader())
                        {
                            var table = new DataTable();
                            table.Load(readerin);
                            ListOfDocumentFilterViewModel filterIn = Filter as ListOfDocumentFilterViewModel;
                            // An empty status filter keeps every row. Otherwise only a patient
                            // row survives, and only if one of the patient's studies has the
                            // chosen status; the other rows carry no study status.
                            if (!string.IsNullOrEmpty(filterIn.StudySearchDocumentStatus) && !(object.Equals(item["Type"], @"pacjenci") && HasAnyStudyInStaStatusIsOutRange(table)))
                            {
                                item.Delete();
                            }
                        }
                    }

                    // Removes the rows marked by Delete above, so later passes see only kept rows.
                    aun_table.AcceptChanges();
                }

                //ukrywam kolumny, ktorych nie potrzebuje
                for (int lp = aun_table.Columns.Count - 1; lp >= 0; lp--)
                {
                    DataColumn col = aun_table.Columns[lp];

                    if (col.ColumnName != @"hidden" && col.ColumnName != "status" &&
                        col.ColumnName != @"DocumentTypeSymbol" && col.ColumnName != "id" && col.ColumnName != "Type")
                    {
                        if (!ColumnsCollection.Any(x => object.Equals(x.Header.ToString().ToLower(), col.ColumnName.ToLower())))
                            aun_table.Columns.RemoveAt(lp);
                    }
                }

                #region Rozwiazanie tymczasowe - problem z redundancja na poziomie zapytania

                // UNION and DISTINCT drop only rows equal in every column, but this pass keys on
                // Type and id alone. Because the walk is backwards, the last occurrence is kept.
                // If rows 0 and 2 are both (pacjenci, 5), row 2 is recorded first and row 0 is
                // removed. Rows whose id is not an int, or whose Type is not a string, are never
                // removed.
                List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();

                for (int i = aun_table.Rows.Count - 1; i >= 0; i--)
                {
                    var row = aun_table.Rows[i];

                    if (row["id"] is int id)
                        if (row["Type"] is string type)
                        {
                            KeyValuePair<string, int> keyValue = new KeyValuePair<string, int>(type, id);

                            if (list.Contains(keyValue))
                                aun_table.Rows.RemoveAt(i);
                            else
                                list.Add(keyValue);
                        }
                }

                #endregion

                // Hands the filtered table to the base list, which sorts it and fills the visible
                // rows using the given dispatcher.
                SortAndFillResult(dispatcher, aun_table);
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private string AddOtherParameter(string sqlMainQuery, SqlCommand sqlCmdMain)
        {
            ListOfDocumentFilterViewModel filter = Filter as ListOfDocumentFilterViewModel;

            // Null, empty or whitespace-only text adds (1 = 1), keeping every row.
            if (!string.IsNullOrWhiteSpace(filter.TextFilter))
            {
                string sqlLike = filter.UseLike ? @"LIKE " : @"=";
                List<string> columns = new List<string>();

                // Text search applies only when a column with header "Description" is shown;
                // otherwise the condition falls back to (1 = 1).
                if (ColumnsCollection.Any(x => x.Header.ToString() == @"Description"))
                    columns.Add(@"description {1} {0}");

                if (columns.Count > 0)
                {
                    // Splits on spaces only; repeated spaces give no empty words. For example,
                    // "anna  kow" with UseLike gives "( (@filtr0 = '' OR description LIKE
                    // @filtr0) AND (@filtr1 = '' OR description LIKE  @filtr1))". It binds @filtr0
                    // = "%anna%" and @filtr1 = "%kow%".
                    string[] words = filter.TextFilter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    string searchInColumns = string.Join(@" OR ", columns);

                    sqlMainQuery += @"(";

                    for (int lp = 0; lp < words.Length; lp++)
                    {
                        // {0} is the parameter name (@filtrN) and {1} is the operator. The "= ''"
                        // guard makes an empty parameter match every row. Words after the first
                        // are joined with AND, so every word must match.
                        string nop = (lp > 0 ? @" AND" : "") + @" ({0} = '' OR " + searchInColumns + @")";

                        sqlMainQuery += string.Format(nop, @"@filtr" + lp, sqlLike);

                        if (filter.UseLike)
                            sqlCmdMain.Parameters.AddWithValue($@"filtr{lp}", @"%" + words[lp] + @"%");
                        else
                            sqlCmdMain.Parameters.AddWithValue($@"filtr{lp}", words[lp]);
                    }

                    sqlMainQuery += @")";
                }
                else
                    sqlMainQuery += @"(1 = 1)";
            }
            else
            {
                sqlMainQuery += @"(1 = 1)";
            }

            // "KOKW" selects the card mode. @documentType stays empty and @documentCards = "card",
            // so the patient branch needs a kw row and the other three branches, which require
            // @documentCards = '', return nothing.
            if (!string.IsNullOrEmpty(filter.StudySearchDocumentType))
            {
                if (filter.StudySearchDocumentType == @"KOKW")
                {
                    sqlCmdMain.Parameters.AddWithValue(@"documentType", string.Empty);
                    sqlCmdMain.Parameters.AddWithValue(@"documentCards", @"card");
                }
                else
                {
                    sqlCmdMain.Parameters.AddWithValue(@"documentType", filter.StudySearchDocumentType);
                    sqlCmdMain.Parameters.AddWithValue(@"documentCards", string.Empty);
                }
            }
            else
            {
                sqlCmdMain.Parameters.AddWithValue(@"documentType", string.Empty);
                sqlCmdMain.Parameters.AddWithValue(@"documentCards", string.Empty);
            }

            // Interval codes: 1 is a school year, 2 is the last seven days, 3 is the last 24 hours
            // and 4 is an explicit range. Any other value, including 0, binds both bounds as NULL,
            // which the query treats as no limit.
            switch (filter.StudyListDateInterval)
            {
                case 1:
                    // For SchoolYear Y the range runs from 1 September of Y to 31 August of Y + 1.
                    // A SchoolYear of zero or less binds no limits.
                    if (filter.SchoolYear > 0)
                    {
                        // filtrowanie po dacie wprowadzenia --> rok szkolny
                        DateTime from = new DateTime(filter.SchoolYear, 9, 1);
                        DateTime to = new DateTime(filter.SchoolYear + 1, 8, 31);

                        sqlCmdMain.Parameters.AddWithValue(@"dateFrom", from);
                        sqlCmdMain.Parameters.AddWithValue(@"dateTo", to);
                    }
                    else
                    {
                        sqlCmdMain.Parameters.AddWithValue(@"dateFrom", DBNull.Value);
                        sqlCmdMain.Parameters.AddWithValue(@"dateTo", DBNull.Value);
                    }

                    break;

                case 2:
                    // filtrowanie po dacie wprowadzenia --> ostatnie siedem dni
                    sqlCmdMain.Parameters.AddWithValue(@"dateFrom", DatabaseProvider.GetUTCDateTime().AddDays(-7));
                    sqlCmdMain.Parameters.AddWithValue(@"dateTo", DBNull.Value);
                    break;

                case 3:
                    // filtrowanie po dacie wprowadzenia --> ostatnie 24 godziny
                    sqlCmdMain.Parameters.AddWithValue(@"dateFrom", DatabaseProvider.GetUTCDateTime().AddDays(-1));
                    sqlCmdMain.Parameters.AddWithValue(@"dateTo", DBNull.Value);
                    break;

                case 4:
                    // filtrowanie po dacie wprowadzenia --> zakres dat
                    sqlCmdMain.Parameters.AddWithValue(@"dateFrom", filter.StudySearchDateFrom == null ? DBNull.Value : filter.StudySearchDateFrom);
                    sqlCmdMain.Parameters.AddWithValue(@"dateTo", filter.StudySearchDateTo == null ? DBNull.Value : filter.StudySearchDateTo);
                    break;
                default:
                    sqlCmdMain.Parameters.AddWithValue(@"dateFrom", DBNull.Value);
                    sqlCmdMain.Parameters.AddWithValue(@"dateTo", DBNull.Value);
                    break;
            }

            return sqlMainQuery;
        }

        /// <summary>
        /// Decides whether a patient's study-status rows contain the status chosen in the filter.
        /// An empty filter returns true. Values are compared with object.Equals, so a match needs
        /// both the same type and the same value as the filter string.
        /// </summary>
        private bool HasAnyStudyInStaStatusIsOutRange(DataTable table)
        {
            ListOfDocumentFilterViewModel filter = Filter as ListOfDocumentFilterViewModel;

            if (string.IsNullOrEmpty(filter.StudySearchDocumentStatus))
                return true;

            return table.AsEnumerable().Any(x => object.Equals(x["Status"], filter.StudySearchDocumentStatus));
        }

        private bool DateModifiedIsInDateRange(DataTable table)
        {
            ListOfDocumentFilterViewModel filter = Filter as ListOfDocumentFilterViewModel;

            switch (filter.StudyListDateInterval)
            {
                case 1:
                    if (filter.SchoolYear > 0)
                    {
                        DateTime min = new DateTime(filter.SchoolYear, 9, 1);
                        DateTime max = new DateTime(filter.SchoolYear + 1, 8, 31);

                        return table.AsEnumerable().Any(x =>
                        {
                            if (x["Date"] is DateTime dt)
                                return dt >= min && dt <= max;

                            return false;
                        });
                    }

                    break;

                case 2:
                    return table.AsEnumerable().Any(x =>
                    {
                        if (x["Date"] is DateTime dt)
                            return dt >= DatabaseProvider.GetUTCDateTime().AddDays(-7);

                        return false;
                    });

                case 3:
                    return table.AsEnumerable().Any(x =>
                    {
                        if (x["Date"] is DateTime dt)
                            return dt >= DatabaseProvider.GetUTCDateTime().AddDays(-1);

                        return false;
                    });

                case 4:
                    return RangeHasDate(table, filter);
                case 0: // Wszystkie
                default:
                    return true;
            }

            return true;
        }

        private static bool RangeHasDate(DataTable table, ListOfDocumentFilterViewModel filter)
        {
            if (filter.StudySearchDateFrom is DateTime fromAll && filter.StudySearchDateTo is DateTime toAll)
            {
                return table.AsEnumerable().Any(x =>
                {
                    if (x["Date"] is DateTime dt)
                        return dt >= fromAll && toAll >= dt;

                    return false;
                });
            }

            if (filter.StudySearchDateFrom is DateTime dtFrom)
            {
                return table.AsEnumerable().Any(x =>
                {
                    if (x["Date"] is DateTime dt)
                        return dt >= dtFrom;

                    return false;
                });
            }

            if (filter.StudySearchDateTo is DateTime dtTo)
            {
                return table.AsEnumerable().Any(x =>
                {
                    if (x["Date"] is DateTime dt)
                        return dt <= dtTo;

                    return false;
                });
            }

            return false;
        }

        /// <summary>
        /// Wraps one row of the filled result table in a DocumentElementViewModel tied to this
        /// list.
        /// </summary>
        protected override DocumentElementViewModel CreateRow(DataRow row)
        {
            return new DocumentElementViewModel(this, row);
        }

        /// <summary>
        /// Runs the base setup before initialising the filter. It then registers
        /// ListOfDocumentsView as the template for this view-model type on the controller and logs
        /// that the employee list was opened.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            (Filter as ListOfDocumentFilterViewModel).Initialize();

            Controller.DataTemplateSelector.AddDataTemplate(typeof(ListForEmployee), typeof(BridaZa.Documents.Views.ListOfDocument.ListOfDocumentsView));
            sessionService.Activity.LogActivity(BridaZa.Stuff.Services.Activity.EnumActivity.OpenEmployeeStudiesList);
        }

        /// <summary>
        /// Asks for confirmation before removing the selected row and does nothing without a
        /// selection. A "document" row gets a box that requires a reason, handled by
        /// Mbmv_ButtonActionDelete. Any other row gets a plain yes/no box that names its
        /// description and is handled by Mbmv_DeleteMember. Both boxes are shown through the
        /// controller's "ShowInnerWindow" response.
        /// </summary>
        public override void DeleteDocument()
        {
            if (CurrentSelectDocument == null)
                return;

            MessageBoxVM mbmv;

            if (CurrentSelectDocument.Type == @"document")
            {
                mbmv = new MessageBoxWithTextFieldModelView(LanguageDict.GetText(@"txtOpenPatientDoYouWantDelete"),
                    LanguageDict.GetText(@"txt.Authentication.Delete.Title"), MessageBoxButton.YesNo)
                {
                    NeedFillDescription = true,
                    TextForDescription = LanguageDict.GetText("txt.Authentication.Delete.ReasonForDelete")
                };

                mbmv.ButtonAction += Mbmv_ButtonActionDelete;

                Controller.Response("ShowInnerWindow", mbmv);
            }
            else
            {
                mbmv = new MessageBoxVM(bridaZaWindow.LanguageDictionary.GetText(@"txtOpenMemberDoYouWantDelete", CurrentSelectDocument.Description),
                    bridaZaWindow.LanguageDictionary.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX, "Title"), MessageBoxButton.YesNo);

                mbmv.ButtonAction += Mbmv_DeleteMember;

                Controller.Response("ShowInnerWindow", mbmv);
            }
        }

        /// <summary>
        /// Closes the inner window first, whatever the answer. On Yes, it removes the relation
        /// between this employee and the selected patient, employee, group or team through
        /// MemberRepository, then drops the row from Documents. An unrecognised Type returns early
        /// and leaves the row in the list.
        /// </summary>
        private void Mbmv_DeleteMember(object sender, MessageBoxResultReturn e)
        {
            Controller.InnerWindow = null;

            if (e.Result == MessageBoxResult.Yes && CurrentSelectDocument != null)
            {
                IRequestService service = bridaZaWindow.RequestServiceFactory.Prepare();

                ObjectFinderEmployee pacientFinder = new ObjectFinderEmployee()
                {
                    Id = (int)idUser
                };

                IObjectFinderElement objFinder;

                switch (CurrentSelectDocument.Type)
                {
                    case @"pacjenci":
                        objFinder = new ObjectFinderPatient() { Id = CurrentSelectDocument.Id };

                        service.GetRepository<MemberRepository>().RemoveMember(pacientFinder, objFinder);
                        break;
                    case @"employee":
                        objFinder = new ObjectFinderEmployee() { Id = CurrentSelectDocument.Id };

                        service.GetRepository<MemberRepository>().RemoveMember(pacientFinder, objFinder);
                        break;
                    case @"patient_group":
                        objFinder = new ObjectFinderPatientGroup() { Id = CurrentSelectDocument.Id };

                        service.GetRepository<MemberRepository>().RemoveMember(pacientFinder, objFinder);
                        break;
                    case @"employee_team":
                        objFinder = new ObjectFinderEmployeeTeam() { Id = CurrentSelectDocument.Id };

                        service.GetRepository<MemberRepository>().RemoveMember(pacientFinder, objFinder);
                        break;
                    default:
                        return;
                }

                Documents.Remove(CurrentSelectDocument);
            }
        }

        /// <summary>
        /// Opens the selected row as an employee document in preview mode. The document kind is
        /// resolved from the row's DocumentTypeSymbol, which only the document branch of the query
        /// fills.
        /// </summary>
        public override void OpenDocumentInPreviewMode()
        {
            var metadata = new EmployeeDocumentMetadata(DocumentType.GetDocumentType(CurrentSelectDocument.DocumentTypeSymbol), CurrentSelectDocument.Id);
            OpenDocumentFromSelectedItem(DocumentOpenMode.PreviewMode, metadata);
        }

        /// <summary>
        /// Same as preview, but opens the selected document in edit mode.
        /// </summary>
        public override void OpenDocumentInEditMode()
        {
            var metadata = new EmployeeDocumentMetadata(DocumentType.GetDocumentType(CurrentSelectDocument.DocumentTypeSymbol), CurrentSelectDocument.Id);
            OpenDocumentFromSelectedItem(DocumentOpenMode.EditMode, metadata);
        }

        // Jeżeli ma wartość -1 lub nie ma tej wartości to zwróci null
        private DateTime? GetDate(string name)
        {
            long lo = Identity.Settings.GetValue<long>(name);
            if (lo < 0)
                return null;

            return new DateTime(lo);
        }

        /// <summary>
        /// Rebuilds MembersButton for this employee before the base refresh, so the button and the
        /// reloaded list use the same supported finder types. After the base refresh, it sets the
        /// header only when the controller is an employee profile dock.
        /// </summary>
        public override void RefreshData()
        {
            MembersButton = new MemberRelationButton(this, new ObjectFinderEmployee() { Id = idUser },
                SupportTypeOfFinder);

            base.RefreshData();

            // Nagłówek
            if (Controller is DockWindowEmployeeProfileController dockEmployeeController)
            {
                var repository = dockEmployeeController.RequestServiceFactory.Prepare().GetRepository<EmployeeRepository>();
                // The employee is looked up by the controller's IdData, not by idUser. Reading
                // Result blocks the calling thread until the async lookup finishes.
                var takItem = repository.GetEmployeeByIdAsync(dockEmployeeController.IdData);
                var takResult = takItem.Result;

                if (takResult != null)
                {
                    // Joins diagnostic and administrator profession names into one list; a null
                    // collection counts as empty. An employee that is not found clears the header.
                    var items = new List<string>();
                    items.AddRange(takResult.ProfessionsDiangostic?.Select(x => x.Name) ?? Enumerable.Empty<string>());
                    items.AddRange(takResult.ProfessionsAdministrator?.Select(x => x.Name) ?? Enumerable.Empty<string>());
                    Header = new EmployeeListViewHeader(takResult.Firstname, takResult.Lastname, items);
                }
                else
                    Header = null;
            }
        }
    }
}
