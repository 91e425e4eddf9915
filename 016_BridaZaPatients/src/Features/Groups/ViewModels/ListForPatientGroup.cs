/*
 * View model for a dockable list that shows one patient group's members and the documents linked
 * to that group in a single grid. PrepareSqlCommand builds a parameterised SQL query from the
 * filter view model, the controller type and the current principal, then hands the command and a
 * parameter dictionary to the base list class, which runs it and turns each row into a
 * StudyElementModelView through CreateRow. Initialize must run before data is loaded, because it
 * initialises the filter and registers the view template. RefreshData rebuilds the members button,
 * reloads rows and then replaces the header with the group's name and dates. Protect and delete
 * actions check document locks through base helpers and then ask the user through inner message
 * windows.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Controls.Primitives.GridViews;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Features.Teams.Interfaces;
using BridaZa.Database.Basics;
using BridaZa.Database.DocumentsTableAdapters;
using BridaZa.Database.Schemas.Entities.Interfaces;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.Features.ListOfDocuments.ViewModels;
using BridaZa.Documents.Features.Trees.Metadatas;
using BridaZa.Documents.ViewModels;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Documents.ViewModels.ListOfDocuments;
using BridaZa.Documents.Views.ListOfDocument;
using BridaZa.Patients.Controllers;
using BridaZa.Patients.Resource.Language;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Activity;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows;

namespace BridaZa.Patients.Features.Groups.ViewModels
{
    public class ListForPatientGroup : ListDocumentsViewModel<PrimaryElementStudyModelView>, IBookmark, IListViewStudyModel<PrimaryElementStudyModelView>,
        IListViewModel
    {
        /// <summary>
        /// Left at its default, Visible, unless the constructor finds a controller that implements
        /// IListDocumentPatientInfo and collapses the text filter.
        /// </summary>
        public Visibility ShowTextFilterField
        {
            get => showTextFilter;
            private set => SetProperty(ref showTextFilter, value);
        }

        /// <summary>
        /// Set only from inside this class, so bindings can read it but not write it.
        /// </summary>
        public int CountPossibleToShowResult
        {
            get => countPossibleToShowResult;
            private set => SetProperty(ref countPossibleToShowResult, value);
        }

        protected Visibility showTextFilter;

        /// <summary>
        /// The initializer's true is overwritten by the constructor argument, which itself defaults
        /// to true.
        /// </summary>
        protected readonly bool showOtherFilters = true;

        /// <summary>
        /// Holds the columns passed to the constructor, and may be null. When null, GetColumnsData
        /// falls back to DefaultColumns, but PrepareSqlCommand returns false and builds no query.
        /// </summary>
        private IEnumerable<GridViewColumnData> _columns;

        private int countPossibleToShowResult;

        public bool ShowOtherFilterFields => showOtherFilters;

        /// <summary>
        /// Sends ShowInnerWindow with a null payload whatever button was pressed; the result
        /// argument is ignored.
        /// </summary>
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
        /// Backs BookmarkIsActive and starts as true, so a new list counts as an active bookmark
        /// until someone sets it otherwise.
        /// </summary>
        private bool isActive = true;

        public bool BookmarkIsActive
        {
            get => isActive;
            set => SetProperty(ref isActive, value);
        }

        private string description = "Umożliwia dostęp do wszystkich dokumentów w grupie pacjentów";

        /// <summary>
        /// True only when the current principal holds the right to see deleted documents.
        /// Thread.CurrentPrincipal must be an IBridaZaPrincipal, or the cast throws.
        /// </summary>
        public static bool CanShowInactive
        {
            get
            {
                var CurrentPrincipal = (IBridaZaPrincipal)Thread.CurrentPrincipal;
                var ident = (IUserIdentity)CurrentPrincipal.Identity;

                return CurrentPrincipal.AllowedTo(Functionalities.Can_see_deleted_documents);
            }
        }


        /// <summary>
        /// Builds a new list on every read, so callers can change the returned columns without
        /// affecting later reads. Each header key is looked up under the list language prefix to
        /// fill HeaderText.
        /// </summary>
        public static IEnumerable<GridViewColumnData> DefaultColumns
        {
            get
            {
                var tmpResult = new List<GridViewColumnData>()
                {
                    new GridViewColumnData(){Header = "Id", Icon = "IconPin", GridUnitType = System.Windows.GridUnitType.Star, Width = 1, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "IsPin", Icon = "IconPin", GridUnitType = System.Windows.GridUnitType.Pixel, Width = 40, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "Description", GridUnitType = System.Windows.GridUnitType.Star, Width = 3, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "Type", GridUnitType = System.Windows.GridUnitType.Star, Width = 4, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "Status", ColumnName = "doc_status", GridUnitType = System.Windows.GridUnitType.Star, Width = 4, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "Priority", GridUnitType = System.Windows.GridUnitType.Star, Width = 1, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "IsProtected", GridUnitType = System.Windows.GridUnitType.Pixel, Width = 120, CanSort = false, CanResize = false},
                    new GridViewColumnData(){Header = "ButtonsAction", GridUnitType = System.Windows.GridUnitType.Pixel, Width = 120, CanSort = false, CanResize = false},
                };

                // Header is an object, so a null header gives a null key to the lookup rather than
                // throwing here.
                foreach (var item in tmpResult)
                {
                    item.HeaderText = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_LIST, item.Header?.ToString());
                }
                return tmpResult;
            }
        }

        /// <summary>
        /// Column set for group lists. The ordinal study number sorts through DocumentIdComparer
        /// instead of plain text order, and the priority and status columns carry the ColumnName
        /// values that the SQL projection uses.
        /// </summary>
        public static IEnumerable<GridViewColumnData> PatientGroupColumns
        {
            get
            {
                var tmpResult = new List<GridViewColumnData>()
                {
                    new GridViewColumnData(){Header = "Ordinal_study_number", GridUnitType = System.Windows.GridUnitType.Star, Width = 1, CanSort = true, CanResize = true, SortConverter = new DocumentIdComparer()},
                    new GridViewColumnData(){Header = "IsPin", Icon = "IconPin", GridUnitType = System.Windows.GridUnitType.Pixel, Width = 40, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "Description", GridUnitType = System.Windows.GridUnitType.Star, Width = 3, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "Type", GridUnitType = System.Windows.GridUnitType.Star, Width = 3, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "Status", ColumnName = "doc_status", GridUnitType = System.Windows.GridUnitType.Star, Width = 3, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "Priority", ColumnName = "priority", GridUnitType = System.Windows.GridUnitType.Star, Width = 3, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "Date", GridUnitType = System.Windows.GridUnitType.Star, Width = 3, CanSort = true, CanResize = true},
                    new GridViewColumnData(){Header = "ButtonsAction", GridUnitType = System.Windows.GridUnitType.Pixel, Width = 120, CanSort = false, CanResize = false},
                };

                foreach (var item in tmpResult)
                {
                    // The pin column shows only its icon, so its header text is cleared instead of
                    // being localised.
                    if (Equals(item.Header, "IsPin"))
                        item.HeaderText = null;
                    else
                        item.HeaderText = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_LIST, item.Header?.ToString());
                }

                return tmpResult;
            }
        }

        /// <summary>
        /// Yields a single type, so the members button built in RefreshData can only relate
        /// patients to the group.
        /// </summary>
        protected override IEnumerable<Type> SupportTypeOfFinder
        {
            get
            {
                yield return typeof(ObjectFinderPatient);
            }
        }


        /// <summary>
        /// The filter reads its saved settings from the identity of the principal that is passed
        /// in, while PrepareSqlCommand later reads the user id from Thread.CurrentPrincipal; the
        /// two are expected to be the same user.
        /// </summary>
        public ListForPatientGroup(IBridaZaWindow bridaZaWindow, IDockWindowControllerWithListOfDocument controller,
            IDatabaseProvider databaseProvider, ISessionService session, IBridaZaPrincipal IBridaZaPrincipal,
            bool showOtherFilters = true,
            IEnumerable<GridViewColumnData> columns = null)
            : base(bridaZaWindow, session, controller)
        {
            Title = LanguageDict.GetText("txt.BridaZa.Documents.Title");

            // Pin state lives in the pins table. The query joins that table per user to fill
            // IsPin.
            ListPin = new BridaZa.Stuff.Features.Lists.ViewModels.ListPin(databaseProvider);

            _columns = columns;

            Filter = new ListOfDocumentFilterViewModel("PatientGroup", ((IUserIdentity)IBridaZaPrincipal.Identity).Settings, databaseProvider)
            { TextFilterHint = LanguageDict.GetText("txt.BridaZa.Documents.List.Filter.HintText.Study") };

            // Temporary header; RefreshData replaces it once the group data has been fetched.
            Header = new PatientGroupListViewHeader("test", null, null);

            if (controller is IListDocumentPatientInfo)
                this.ShowTextFilterField = Visibility.Collapsed;

            this.showOtherFilters = showOtherFilters;
        }

        /// <summary>
        /// Columns passed to the constructor win; otherwise the default document columns are shown.
        /// </summary>
        protected override IEnumerable<GridViewColumnData> GetColumnsData()
        {

            return _columns ?? DefaultColumns;
        }

        /// <summary>
        /// Inserts at index 0, so a newly added element appears at the top of the list rather than
        /// in sorted position.
        /// </summary>
        public override void AddElementToList(IObjectFinderElement element)
        {
            var documentElem = new StudyElementModelView(this, element, bridaZaWindow.LanguageDictionary);

            this.Documents.Insert(0, documentElem);
        }

        /// <summary>
        /// Returns null when the controller is not a patient group controller, so callers get no
        /// primary finder for other hosts.
        /// </summary>
        protected override IObjectFinderElement GetObjectFinderPrimary()
        {
            if (Controller is DWPatientGroupController controller)
            {
                return new ObjectFinderPatientGroup()
                {
                    Id = controller.IdData
                };
            }
            return null;
        }



        /// <summary>
        /// Appends " AND (param)" and a newline, leaving out the AND only when the query is empty.
        /// In PrepareSqlCommand the query is never empty, so every call adds another condition
        /// after the outer WHERE.
        /// </summary>
        private static void AddAndToQuery(ref string query, string param)
        {
            if (!string.IsNullOrEmpty(query))
            {
                query += " AND ";
            }
            query += " (" + param + ")\n";
        }

        /// <summary>
        /// Counterpart of AddAndToQuery that joins conditions with OR.
        /// </summary>
        private static void AddOrToQuery(ref string query, string param)
        {
            if (!string.IsNullOrEmpty(query))
            {
                query += " OR ";
            }
            query += " (" + param + ")\n";
        }

        protected override string GetDefaultSortColumnName()
        {
            return "Ordinal_study_number";
        }

        /// <summary>
        /// Builds an outer SELECT DISTINCT over the UNION of two sets: the group's patients (type
        /// 'pacjenci') and the documents linked to the group (type 'document'). It returns false,
        /// and leaves SqlCommand unchanged, when no columns were given to the constructor.
        /// </summary>
        protected override bool PrepareSqlCommand()
        {
            if (_columns == null) return false;

            var allFilter = (ListOfDocumentFilterViewModel)Filter;
            
            // The projected column list comes from the ColumnName of each sortable column, so the
            // outer SELECT exposes only columns that have one. A sortable column without a
            // ColumnName still adds an entry to the joined string.
            var sortColumn = string.Join(", ", _columns.Where(x => x.CanSort).Select(x => x.ColumnName));

            var dict = new Dictionary<string, object>();
            // Patient rows get status 1 - hidden, so a hidden patient has status 0. The LEFT JOIN
            // to badania can repeat a patient once per study, which the outer DISTINCT collapses.
            // The date filter applies to the birth date and both bounds are exclusive.
            var sqlCommand = @"SELECT 'pacjenci' as type, 
                                        p.id as id, (1-p.hidden) as status, 
                                        p.imie + ' ' + p.nazwisko as description,
                                        cast(null as int) as id_userProtected,
                                        null as doc_status, 
                                        cast(p.id as nvarchar(100)) as Ordinal_study_number,
                                        isPin as IsPin,
                                        null as Typ_badania,
                                        4 as priority,
                                        null as date 
	                            FROM pacjenci p
                                INNER JOIN patient_group_to_patient pgtp ON pgtp.ref_group = @idPatientGroup AND pgtp.ref_patient = p.id
                                LEFT JOIN badania bad ON bad.id_pacjenta = p.id
                                LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = p.id AND t3.table_name = 'pacjenci' AND t3.id_user = @id_user
                                WHERE (@dateSchoolMin is null OR @dateSchoolMin < p.data_urodzenia)
                                    AND (@dateSchoolMax is null OR @dateSchoolMax > p.data_urodzenia)
                                    AND (@documentType is null OR bad.typ_badania = @documentType)";

            // Document rows come only from links with relation_type 3 and must have a note. Their
            // status is zero when hidden, otherwise the stored status. Dates use SQL Server style
            // 104, and the date bounds apply to the creation date, again exclusively.
            sqlCommand += @" UNION SELECT 'document' as type,
                                    d.id as id,
                                    ((1-d.hidden)*d.status) as status,
                                    dn.description as description,
                                    d.id_user_protected as id_userProtected,
                                    null as doc_status,
                                    d.document_id as Ordinal_study_number,
                                    IsPin,
                                    d.document_type as Typ_badania,
                                    d.priority as priority,
                                    Convert(nvarchar(max), d.date_create, 104) as date 
	                            FROM document d
                                INNER JOIN document_note dn on dn.ref_document = d.id
                                INNER JOIN document_to_patient_group dp ON dp.ref_document = d.id AND dp.ref_group = @idPatientGroup AND dp.relation_type = 3
                                LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = d.id AND t3.table_name = 'document' AND t3.id_user = @id_user
                            WHERE (@dateSchoolMin is null OR @dateSchoolMin < d.date_create)
                                AND (@dateSchoolMax is null OR @dateSchoolMax > d.date_create)
                                AND (@documentType is null OR d.document_type = @documentType)";




            // When ShowDeleted is on, @hidden is 0, so rows with status 0 pass too. Otherwise
            // @hidden is 1, which adds nothing beyond status > 0, so hidden rows are dropped.
            sqlCommand = $"SELECT distinct id, type, status, id_userProtected, {sortColumn} FROM ({sqlCommand}) as test WHERE (status > 0 OR status = @hidden)";

            var ident = (IBridaZaPrincipal)Thread.CurrentPrincipal;
            dict.Add("id_user", ident.UserIdentity.Id);

            // When the controller is not a patient group controller, @idPatientGroup is null, so
            // neither inner join can match a group.
            if (Controller is DWPatientGroupController patientGroupController)
            {
                dict.Add("idPatientGroup", patientGroupController.IdData);
            }
            else
            {
                dict.Add("idPatientGroup", null);
            }

            // This condition is appended after the outer WHERE, so act_userId must be one of the
            // columns selected by the outer query.
            if (Controller is IListDocumentEmployeeInfo employeeController)
            {
                AddAndToQuery(ref sqlCommand, "act_userId = @act_userId");
                dict.Add("act_userId", employeeController.IdData);
            }
            // The parameter key has no '@' prefix, unlike the date keys below; both forms are
            // added to the same dictionary.
            dict.Add("hidden", allFilter.ShowDeleted ? 0 : 1);

            if (!(string.IsNullOrEmpty(allFilter.StudySearchDocumentStatus)))
            {
                AddAndToQuery(ref sqlCommand, "doc_status = @doc_status");
                dict.Add("doc_status", allFilter.StudySearchDocumentStatus);
            }

            // DBNull instead of an omitted parameter keeps the '@documentType is null' test in
            // both halves of the UNION valid when no type is chosen.
            if (!(string.IsNullOrEmpty(allFilter.StudySearchDocumentType)))
            {
                dict.Add("documentType", allFilter.StudySearchDocumentType);
            }
            else
            {
                dict.Add("documentType", DBNull.Value);
            }

            // Either end of the range can be missing. A missing end becomes DBNull, so its 'is
            // null' check lets every row through on that side.
            var p = allFilter.GetDateRange();

            dict.Add("@dateSchoolMin", !p.Item1.HasValue ? DBNull.Value : p.Item1);
            dict.Add("@dateSchoolMax", !p.Item2.HasValue ? DBNull.Value : p.Item2);

            // Each word of the text filter becomes its own ANDed clause, and inside a clause the
            // searchable columns are ORed. For example, with UseLike on and both Description and
            // Ordinal_study_number columns, "abc def" gives two clauses, "(@filtr0 = '' OR
            // description LIKE @filtr0 OR ordinal_study_number LIKE @filtr0)" and the same with
            // @filtr1, with filtr0 = "%abc%" and filtr1 = "%def%".
            if (!string.IsNullOrWhiteSpace(allFilter.TextFilter))
            {
                var identLike = allFilter.UseLike ? "LIKE " : "=";
                var testf = new List<string>();
                // Only columns actually shown are searched. If neither column is present, testf
                // stays empty and no text condition is added.
                if (_columns.Any(x => x.Header.ToString() == "Description"))
                {
                    testf.Add("description {1} {0}");
                }
                if (_columns.Any(x => x.Header.ToString() == "Ordinal_study_number"))
                {
                    testf.Add("ordinal_study_number {1} {0}");
                }
                if (testf.Count > 0)
                {
                    // RemoveEmptyEntries drops extra spaces, so "abc  def" still gives exactly two
                    // parameters.
                    var words = allFilter.TextFilter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var or = string.Join(" OR ", testf);
                    for (var index = 0; index < words.Length; index++)
                    {
                        AddAndToQuery(ref sqlCommand, string.Format(" ({0} = '' OR " + or + ")", "@filtr" + index, identLike));

                        if (allFilter.UseLike)
                            dict.Add($"filtr{index}", "%" + words[index] + "%");
                        else
                            dict.Add($"filtr{index}", words[index]);
                    }
                }
                // With UseLike off, every "LIKE" in the finished command text is replaced by "=",
                // not only those in the filter clauses.
                if (!allFilter.UseLike) { sqlCommand = sqlCommand.Replace("LIKE", "="); }
            }

            // The base class owns execution; this method only stores the command text and its
            // parameters.
            SqlCommand = new SqlCommand(sqlCommand);
            SqlParameter = dict;
            return true;
        }

        protected override StudyElementModelView CreateRow(DataRow row)
        {
            return new StudyElementModelView(this, row);
        }

        /// <summary>
        /// Base initialisation runs first, then the filter, then the template registration that
        /// maps this view model type to ListOfDocumentsView, and finally the open activity is
        /// logged.
        /// </summary>
        public override void Initialize()
        {

            base.Initialize();
            ((ListOfDocumentFilterViewModel)Filter).Initialize();

            Controller.DataTemplateSelector.AddDataTemplate(typeof(ListForPatientGroup), typeof(ListOfDocumentsView));

            sessionService.Activity.LogActivity(EnumActivity.OpenPatientStudyGroup);
        }

        /// <summary>
        /// The members button is rebuilt before the base reload, so it always points at the
        /// controller's current group id.
        /// </summary>
        public override void RefreshData()
        {

            if (Controller is DWPatientGroupController controller)
            {
                MembersButton = new MemberRelationButton(this, new ObjectFinderPatientGroup { Id = controller.IdData }, SupportTypeOfFinder);
            }

            base.RefreshData();

            if (Controller is IDockWindowControllerTeamsAndGroup teamsAndGroup)
            {
                // .Result blocks the calling thread until the repository call finishes. The header
                // changes only on a successful response with a non-null body; otherwise the
                // previous header stays.
                var res = teamsAndGroup.RequestServiceFactory.Prepare().GetRepository<PatientRepository>().GetGroupPatientById(teamsAndGroup.IdData).Result;

                if (res.IsSuccessStatusCode)
                {
                    var f = res.GetAnswerObject<PatientGroupData>();
                    if (f != null)
                        this.Header = new PatientGroupListViewHeader(f.Name?.Name, f.DateFrom, f.DateTo);

                }
            }
        }

        /// <summary>
        /// Функциональность замковывания/блокировки документа
        /// </summary>
        /// <param name="elem"></param>
        public void ProtectUnprotect(IListProtectDocumentElement elem)
        {
            // A direct cast: an element of another type throws here, while null passes through to
            // the check below.
            CurrentSelectDocument = (StudyElementModelView)elem;
            if (CurrentSelectDocument == null) return;

            // The base lock check returns null when the action must stop. Otherwise it returns the
            // id of the protecting user, where a positive id means the document is already
            // protected and the question shown offers to unprotect it.
            var idUserProtected = CheckBlockAndAskQuestion(CheckProtectedUser, false);
            if (idUserProtected.HasValue)
            {
                var currIdUserProtected = idUserProtected.GetValueOrDefault();
                var mbmv = new MessageBoxVM(currIdUserProtected > 0 ? LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_LIST, "Protect.Message.UnProtectQuestion") : LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_LIST, "Protect.Message.ProtectQuestion"),
                  LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_LIST, "Title"),
                  MessageBoxButton.YesNo);
                mbmv.ButtonAction += Mbmv_ButtonActionProtected;

                Controller.Response("ShowInnerWindow", mbmv);
            }
        }

        /// <summary>
        /// Callback for the lock check during deletion. When another user (positive id, not the
        /// current one) holds the document, it shows who, releases this session's block on the
        /// study and returns false. A zero id or the current user's own id returns true.
        /// </summary>
        private bool CheckDocumentIsDeleted(int idUserProtected)
        {
            if (idUserProtected > 0 && idUserProtected != Identity.Id)
            {
                var userName = Principal.GetUsernameById(idUserProtected);
                Controller.ShowMessageBox(Title, LanguageDict.GetText("txtOpenStudyIsProtected", userName), MessageBoxButton.OK);
                sessionService.UnBlockStudy(CurrentSelectDocument.Id, CurrentSelectDocument.Type);
                return false;
            }
            return true;
        }

        public override void DeleteDocument()
        {
            // Only StudyElementModelView selections can be deleted; any other selection, or none,
            // returns at once.
            if (!(CurrentSelectDocument is StudyElementModelView elem)) return;
            var idUserProtected = CheckBlockAndAskQuestion(CheckDocumentIsDeleted, true);
            if (idUserProtected.HasValue)
            {
                MessageBoxVM msg;

                // Patient rows, matched by type 'pacjenci' in any letter case, get a plain yes/no
                // confirmation. Document rows get a box with a text field, where a reason for
                // deletion must be filled in.
                if (string.Equals(elem.Type, "pacjenci", StringComparison.OrdinalIgnoreCase))
                {
                    msg = new MessageBoxVM(LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_GROUP, "Delete.ConfirmDeletePatient", elem.Description),
                  LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, "List.Title"),
                  MessageBoxButton.YesNo);
                    msg.ButtonAction += Mbmv_ButtonActionDelete;
                }
                else
                {
                    msg = new MessageBoxWithTextFieldModelView(LanguageDict.GetText(PrefixResources.LANGUAGE_PREFIX + "Delete.ConfirmDelete", elem.Description),
                  LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, "List.Title"),
                  MessageBoxButton.YesNo);
                    msg.ButtonAction += Mbmv_ButtonActionDelete;

                    ((MessageBoxWithTextFieldModelView)msg).TextForDescription = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, "Delete.ReasonForDelete");
                    ((MessageBoxWithTextFieldModelView)msg).NeedFillDescription = true;
                }
                Controller.Response("ShowInnerWindow", msg);
            }
        }


        /// <summary>
        /// Assumes a StudyElementModelView is selected. The document type is resolved from its type
        /// symbol, and the row id is passed as the document id.
        /// </summary>
        public override void OpenDocumentInPreviewMode()
        {
            OpenDocumentFromSelectedItem(DocumentOpenMode.Preview,
                new PatientDocumentMetadata(BridaZa.Stuff.General.Documents.DocumentType.GetDocumentType(((StudyElementModelView)CurrentSelectDocument).DocumentTypeSymbol),
                  CurrentSelectDocument.Id)
                );
        }

        public override void OpenDocumentInEditMode()
        {
            OpenDocumentFromSelectedItem(DocumentOpenMode.Default,
                new PatientDocumentMetadata(BridaZa.Stuff.General.Documents.DocumentType.GetDocumentType(((StudyElementModelView)CurrentSelectDocument).DocumentTypeSymbol),
                  CurrentSelectDocument.Id)
                );
        }

        /// <summary>
        /// Dates are kept in user settings as ticks, with any negative value meaning no date.
        /// SetDate writes -1 for null, so saving null and reading it back gives null again.
        /// </summary>
        private DateTime? GetDate(string name)
        {
            var val = Identity.Settings.GetValue<long>(name);
            if (val < 0) return null;

            return new DateTime(val);
        }

        /// <summary>
        /// Persists the value, resets paging to the first page through showNextResult = 1, raises
        /// change notification and reloads. Every call therefore runs a new query.
        /// </summary>
        private void SetDate(string name, DateTime? dateTime)
        {
            var val = -1L;
            if (dateTime.HasValue)
            {
                val = dateTime.Value.Ticks;
            }

            Identity.Settings.SetValue(name, val);

            showNextResult = 1;
            RaisePropertyChanged(name);
            RefreshData();
        }

        /// <summary>
        /// Same save, reset and reload sequence as SetDate, for values that need no tick
        /// conversion.
        /// </summary>
        private void SetValue<T>(string name, T value)
        {
            Identity.Settings.SetValue(name, value);

            showNextResult = 1;
            RaisePropertyChanged(name);
            RefreshData();
        }

        /// <summary>
        /// Функциональность замковывания/блокировки документа
        /// </summary>
        /// <param name="elem"></param>
        void IListViewStudyModel<PrimaryElementStudyModelView>.ProtectUnprotect(PrimaryElementStudyModelView elem)
        {
            // Calls made through this interface go to the base class implementation, not to the
            // public ProtectUnprotect of this class, so they skip its confirmation dialog.
            base.ProtectUnprotect(elem);
        }
    }
}
