/*
 * Lists one employee team's member employees and its linked note documents in a sortable grid, and
 * lets the user pin, open, protect and delete entries. The filter view model created in the
 * constructor holds the user's choices, and PrepareSqlCommand turns them into one SQL text with a
 * parameter dictionary. That text wraps the EmployeesAndNotes union in an outer SELECT and appends
 * AND conditions to it. The team id, the current user id and the protecting-user checks come from
 * the controller and the thread principal. Initialize must run before use, because it calls the
 * base class and then initializes the filter. RefreshData reloads the rows through the base class
 * and then rebuilds the team header from a repository request.
 */
using DalbeBex.Common;
using DalbeBex.Common.Extensions;
using DalbeBex.Controls.Primitives.GridViews;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Controllers;
using BridaZa.Authentication.Features.Teams.Interfaces;
using BridaZa.Database.Basics;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.Features.Trees.Metadatas;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Documents.ViewModels.Converters;
using BridaZa.Documents.ViewModels.ListOfDocuments;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Diagnostic;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Documents.Features.ListOfDocuments.ViewModels;
using BridaZa.Documents.ViewModels;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using System.Windows.Controls;

namespace BridaZa.Authentication.Features.Teams.ViewModels
{
    public class ListForEmpoyeeTeam: ListDocumentsViewModel<PrimaryElementStudyModelView>, IListViewStudyModel<PrimaryElementStudyModelView>, IBookmark
    {
        /// <summary>
        /// Starts as default(Visibility), which is Visible; only the constructor collapses it.
        /// </summary>
        protected Visibility showTextFilter;
        /// <summary>
        /// The initializer's true is overwritten by the constructor argument, which itself defaults
        /// to true.
        /// </summary>
        protected readonly bool showOtherFilters = true;
        private bool isActive = true;
        private string description= "Umożliwia dostęp do wszystkich dokumentów w teczce pracownika";
        public Visibility ShowTextFilterField { get => showTextFilter; private set => SetProperty(ref showTextFilter, value); }
        public int CountPossibleToShowResult { get => countPossibleToShowResult; private set => SetProperty(ref countPossibleToShowResult, value); }
        public bool ShowOtherFilterFields => showOtherFilters;
        /// <summary>
        /// Closes the inner window by sending ShowInnerWindow with no content, in the same way as
        /// MbmvAcceptOK, but for a MessageBoxResult event.
        /// </summary>
        private void Mbmv_ButtonAction(object sender, MessageBoxResult e)
        {
            Controller.Response("ShowInnerWindow", null);
        }
        public string Description { get => description; set => SetProperty(ref description, value); }
        /// <summary>
        /// The bookmark flag and the description above it are the IBookmark state, and both raise
        /// change notifications through SetProperty.
        /// </summary>
        public bool BookmarkIsActive { get => isActive; set => SetProperty(ref isActive, value); }
        /// <summary>
        /// Holds the columns passed to the constructor and stays null when none were given;
        /// PrepareSqlCommand treats null as having no query to build.
        /// </summary>
        private IEnumerable<GridViewColumnData> _columns;
        private int countPossibleToShowResult;
        /// <summary>
        /// Access is decided by the DisplayInactiveStudies permission of the current thread
        /// principal; the cast throws if the principal is not an IBridaZaPrincipal.
        /// </summary>
        public static bool CanShowInactive
        {
            get
            {
                var iKP = (IBridaZaPrincipal)Thread.CurrentPrincipal;
                var userIdentity = (IUserIdentity)iKP!.Identity!;
                return iKP.AllowedTo(Functionalities.DisplayInactiveStudies);
            }
        }
        /// <summary>
        /// A new list is built on each read, so callers may change the returned objects freely.
        /// Star widths total 15 (1+3+4+4+1+2) and share whatever is left after the 40 and 120 pixel
        /// columns. On a 1160 px grid, 1000 px remain, so Description gets 3/15 of that, which is
        /// 200 px.
        /// </summary>
        public static IEnumerable<GridViewColumnData> DefaultColumns
        {
            get
            {
                var cols = new List<GridViewColumnData>()
                {
                    new GridViewColumnData{ Header = "Id", Icon = "IconPin", GridUnitType = GridUnitType.Star, Width = 1,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "IsPin", Icon = "IconPin", GridUnitType = GridUnitType.Pixel, Width = 40,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "Description", GridUnitType = GridUnitType.Star, Width = 3,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "Type", GridUnitType = GridUnitType.Star, Width = 4,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "Status", GridUnitType = GridUnitType.Star, Width = 4,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "Priority", GridUnitType = GridUnitType.Star, Width = 1,CanSort = true,CanResize = true},
                    new GridViewColumnData{Header = "Date", GridUnitType = GridUnitType.Star, Width = 2, CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "ButtonsAction", GridUnitType = GridUnitType.Pixel, Width = 120,CanSort = false,CanResize = false},
                };
                // Each header text is looked up in the language dictionary under the list prefix,
                // using the Header value as the key.
                foreach (GridViewColumnData c in cols)
                    c.HeaderText = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_LIST, c.Header?.ToString());
                return cols;
            }
        }        

        /// <summary>
        /// Number sorts with DocumentIdComparer, not plain text order. The star widths total 10,
        /// and 280 px go to the pin, protection and action columns.
        /// </summary>
        public static IEnumerable<GridViewColumnData> EmployeeTeamColumns
        {
            get
            {
                List<GridViewColumnData> cols = new List<GridViewColumnData>()
                {
                    new GridViewColumnData{ Header = "Number", GridUnitType = GridUnitType.Star, Width = 1,CanSort = true,CanResize = true,SortConverter = new DocumentIdComparer()},
                    new GridViewColumnData{ Header = "IsPin", Icon = "IconPin", GridUnitType = GridUnitType.Pixel, Width = 40,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "Description", GridUnitType = GridUnitType.Star, Width = 3,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "Type", GridUnitType = GridUnitType.Star, Width = 3,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "Status", GridUnitType = GridUnitType.Star, Width = 1,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "Priority", GridUnitType = GridUnitType.Star, Width = 1,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "Date", GridUnitType = GridUnitType.Star, Width = 1,CanSort = true,CanResize = true},
                    new GridViewColumnData{ Header = "IsProtected", GridUnitType = GridUnitType.Pixel, Width = 120,CanSort = false,CanResize = false},
                    new GridViewColumnData{ Header = "ButtonsAction", GridUnitType = GridUnitType.Pixel, Width = 120,CanSort = false,CanResize = false},
                };
                foreach (GridViewColumnData c in cols)
                {
                    // The pin column gets a null header text, so only its icon identifies it.
                    if (Equals(c.Header, "IsPin"))
                        c.HeaderText = null;
                    else
                        c.HeaderText = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_LIST, c.Header?.ToString());
                }
                return cols;
            }
        }

        /// <summary>
        /// Only employee finders are offered, and RefreshData passes this set to the members
        /// button.
        /// </summary>
        protected override IEnumerable<Type> SupportTypeOfFinder { get { yield return typeof(ObjectFinderEmployee); } }

        /// <summary>
        /// The columns argument decides whether queries can be built at all, because
        /// PrepareSqlCommand returns false while it is null.
        /// </summary>
        public ListForEmpoyeeTeam(IBridaZaWindow bridaZaWindow, IDockWindowControllerWithListOfDocument controller,
            IDatabaseProvider databaseProvider, ISessionService session, IBridaZaPrincipal IBridaZaPrincipal,
            bool showOtherFilters = true, IEnumerable<GridViewColumnData> columns = null)
            : base(bridaZaWindow, session, controller)
        {
            _prefix = ResourcesPrefix.LANGUAGE_PREFIX_LIST;
            Title = LanguageDict.GetText("txt.BridaZa.Documents.Title");
            ListPin = new BridaZa.Stuff.Features.Lists.ViewModels.ListPin(databaseProvider);
            _columns = columns;
            // The "EmployeeTeam" key together with the user's settings ties the stored filter
            // choices to this list.
            Filter = new ListOfDocumentFilterViewModel("EmployeeTeam", IBridaZaPrincipal.UserIdentity.Settings, databaseProvider)
            {
                TextFilterHint = LanguageDict.GetText("txt.BridaZa.Documents.List.Filter.HintText.Study")
            };
            // Under a controller that implements IListDocumentPatientInfo, the free-text filter
            // field is hidden.
            if (controller is IListDocumentPatientInfo)
            {
                ShowTextFilterField = Visibility.Collapsed;
            }
            this.showOtherFilters = showOtherFilters;
        }

        /// <summary>
        /// Falls back to DefaultColumns for display only, because _columns itself stays null in
        /// that case.
        /// </summary>
        protected override IEnumerable<GridViewColumnData> GetColumnsData()
        {
            return _columns ?? DefaultColumns;
        }
        /// <summary>
        /// Without a DockWindowEmployeeTeamController there is no team id, so null is returned.
        /// </summary>
        protected override IObjectFinderElement GetObjectFinderPrimary()
        {
            var controller = Controller as DockWindowEmployeeTeamController;
            if (controller != null)
            {
                return new ObjectFinderEmployeeTeam(new BridaZa.Database.Schemas.Entities.Employees.EmployeeTeam { Id = controller.IdData });
            }
            return null;
        }

        /// <summary>
        /// Builds a row from a finder element and inserts it at index 0, so a newly added item
        /// appears first in the list.
        /// </summary>
        public override void AddElementToList(IObjectFinderElement element)
        {
            // The finder's class name has the length of "ObjectFinder" cut from its start and the
            // rest converted from PascalCase to snake_case; the converter's result is not kept.
            string type = StringExtension.ToSnakeCaseFromPascalCase(UniversalFunctions.SubStringSTAAD(element.GetType().Name, "ObjectFinder".Length));
            var docTypeConvert = new DocumentTypesConverters();
            docTypeConvert.Convert(type, typeof(string), null, null);
            var newDoc = new StudyElementModelView(this, element, LanguageDict);
            // The value compared with is derived the same way, from the literal
            // "ObjectFinderPatient", and a match relabels the row's Type as "pacjenci".
            if (newDoc.Type == "ObjectFinderPatient".SubstringWE("ObjectFinder".Length).ToSnakeCaseFromPascalCase())
            {
                newDoc.Type = "pacjenci";
            }
            Documents.Insert(0, newDoc);
        }

        /// <summary>
        /// Any non-empty query gets " AND " first, so the first call on an empty string adds no
        /// leading operator. The condition is wrapped in parentheses and ends with a newline, for
        /// example "x" + "a=1" becomes "x AND  (a=1)\n".
        /// </summary>
        private static void AddAndToQuery(ref string query, string param)
        {
            if (!string.IsNullOrEmpty(query))
                query = query + " AND ";
            query = query + " (" + param + ")\n";
        }
        /// <summary>
        /// Same joining rule as AddAndToQuery, but it uses OR.
        /// </summary>
        private static void AddOrToQuery(ref string query, string param)
        {
            if (!string.IsNullOrEmpty(query))
                query = query + " OR ";
            query = query + " (" + param + ")\n";
        }

        protected override string GetDefaultSortColumnName()
        {
            return "Data_badania";
        }

        // The team's employees and notes; both carry doc_status (none, typed as a study's status text), which a
        // status choice filters on.
        // Employee rows carry no document type, so "@documentType is null" hides every member
        // as soon as a document type filter is set.
        internal const string EmployeesAndNotes = @"SELECT DISTINCT
                                          e.id as id
                                        , CAST(e.id as nvarchar(max)) as number
                                        , t3.IsPin as isPin --Pinezka
		                                , e.imie + ' ' + e.nazwisko as description --Nazwa
		                                , 'employee' as type
		                                , (1 - e.hidden) as status
                                        , NULL as priority
                                        , '' as date
                                        , null as id_userProtected
                                        , cast(null as nvarchar(255)) as doc_status
                FROM uzytkownicy e
                    INNER JOIN employee_team_to_employee ette ON ette.ref_employee = e.id AND ette.ref_team = @idEmployeeTeam
		            -- pinezka
                    LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = e.id AND t3.table_name = 'employee' AND t3.id_user = @id_user
                WHERE (e.hidden = 0 OR @status = 1)
                    AND (@documentType is null)"
            + @" UNION SELECT 
                                    d.id as id,
                                    d.document_id as number,
                                    IsPin,
                                    dn.description as description,
                                    'document' as type,
                                    ((1-d.hidden)*d.status) as status,
                                    d.priority as priority,
                                    COALESCE(convert(nvarchar(MAX), [d].[date_create], 104),'')  as date,
                                    d.id_user_protected as id_userProtected,
                                    null as doc_status
	                            FROM document d
                                INNER JOIN document_to_employee_team dp ON dp.ref_document = d.id AND dp.ref_team = @idEmployeeTeam AND dp.relation_type = 3
                                INNER JOIN document_note dn ON dn.ref_document = d.id
                                LEFT JOIN(SELECT CAST(1 AS BIT) as IsPin, * FROM pins) t3 ON t3.id_document = d.id AND t3.table_name = 'document' AND t3.id_user = @id_user
                                WHERE (d.hidden = 0 OR @status = 1)
                                    AND (@dateSchoolMin is null OR @dateSchoolMin < d.date_create)
                                    AND (@dateSchoolMax is null OR @dateSchoolMax > d.date_create)
                                    AND (@documentType is null OR @documentType = d.document_type)";

        /// <summary>
        /// Returns false, leaving SqlCommand untouched, when no columns were supplied to the
        /// constructor; otherwise it sets both SqlCommand and SqlParameter and returns true.
        /// </summary>
        protected override bool PrepareSqlCommand()
        {
            if (_columns == null)
                return false;

            var f = (ListOfDocumentFilterViewModel)Filter;

            // Only sortable columns are selected by their ColumnName, so ButtonsAction and
            // IsProtected never appear in the outer SELECT list.
            var csvColumn = string.Join(", ", _columns.Where(x => x.CanSort).Select(x => x.ColumnName));
            var param = new Dictionary<string, object>();

            string q = EmployeesAndNotes;
            // The trailing WHERE (1=1) keeps q non-empty, so every later AddAndToQuery call joins
            // with AND.
            q = $"SELECT distinct id, type, status, id_userProtected, {csvColumn} FROM ({q}) as test WHERE (1=1)";

            
            

            var principal = (IBridaZaPrincipal)Thread.CurrentPrincipal;
            // The current user id selects this user's pins in both halves of the union.
            param.Add("id_user", principal.UserIdentity.Id);
            // Without a team controller, @idEmployeeTeam is null, so the team joins in the inner
            // query match no rows.
            if (Controller is DockWindowEmployeeTeamController controllerEmTeam)
            {
                param.Add("idEmployeeTeam", controllerEmTeam.IdData);
            }
            else
            {
                param.Add("idEmployeeTeam", null);
            }
            // The act_userId condition is added only for controllers that carry employee info, and
            // it uses their IdData.
            if (Controller is IListDocumentEmployeeInfo controllerEI)
            {
                AddAndToQuery(ref q, "act_userId = @act_userId");
                param.Add("act_userId", controllerEI.IdData);
            }
            // ShowDeleted is bound to @status, and a value of 1 lets hidden employees and
            // documents through the "hidden = 0 OR @status = 1" tests.
            param.Add("status", f.ShowDeleted);

            if (!string.IsNullOrEmpty(f.StudySearchDocumentStatus))
            {
                AddAndToQuery(ref q, "doc_status = @doc_status");
                param.Add("doc_status", f.StudySearchDocumentStatus);
            }
            // An empty type choice is sent as DBNull, which makes "@documentType is null" true in
            // both halves.
            if (!string.IsNullOrEmpty(f.StudySearchDocumentType))
            {
                param.Add("documentType", f.StudySearchDocumentType);
            }
            else
            {
                param.Add("documentType", DBNull.Value);
            }




            var dr = f.GetDateRange();
            // These two keys carry a leading @, unlike the others. Missing range ends become
            // DBNull so the SQL skips them, and the bounds are strict, so a document created
            // exactly at a bound is excluded.
            param.Add("@dateSchoolMin", dr.Item1 == null ? DBNull.Value : dr.Item1);
            param.Add("@dateSchoolMax", dr.Item2 == null ? DBNull.Value : dr.Item2);

            // A blank or whitespace-only filter adds no text conditions at all.
            if (!string.IsNullOrWhiteSpace(f.TextFilter))
            {
                string cond;
                if (f.UseLike)
                    cond = @"LIKE ";
                else
                    cond = @"=";
                List<string> filtrsCol = new List<string>();
                // Text matching is applied only when a Description column exists; otherwise
                // filtrsCol stays empty and the typed text is ignored.
                if (_columns.Any(x => x.Header.ToString() == "Description"))
                {
                    filtrsCol.Add("description {1} {0}");
                }
                if (filtrsCol.Count > 0)
                {
                    // Each space-separated word becomes its own AND clause, so every word must
                    // match. With "ab cd" and UseLike set, @filtr0="%ab%" and @filtr1="%cd%" give
                    // "(@filtr0 = '' OR description LIKE  @filtr0)" and the same clause for
                    // @filtr1.
                    var pp = f.TextFilter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var filtrs = string.Join(" OR ", filtrsCol);
                    for (int i = 0; i < pp.Length; i++)
                    {
                        // Index 0 of the template is the parameter name and index 1 is the
                        // operator, either "LIKE " or "=".
                        string template = @" ({0} = '' OR " + filtrs + ")";
                        string where = string.Format(template, "@filtr" + i, cond);
                        AddAndToQuery(ref q, where);
                        // With LIKE, each word is wrapped in % so it matches anywhere in the
                        // description; with =, the whole description must equal the word.
                        if (f.UseLike)
                            param.Add($"filtr{i}", "%" + pp[i] + "%");
                        else
                            param.Add($"filtr{i}", pp[i]);
                    }
                }
                // In exact mode, every "LIKE" anywhere in the built text is replaced by "=".
                if (!f.UseLike)
                {
                    q = q.Replace("LIKE", "=");
                }
            }
            // Only the text is set here; the values travel separately in SqlParameter.
            SqlCommand = new SqlCommand(q);
            SqlParameter = param;
            return true;
        }

        /// <summary>
        /// Each result row is wrapped in a StudyElementModelView bound to this list.
        /// </summary>
        protected override StudyElementModelView CreateRow(DataRow row)
        {
            return new StudyElementModelView(this, row);
        }

        /// <summary>
        /// Order matters: the base class initializes first, then the filter, then the view template
        /// is registered for this type, and the entry is logged last.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            ((ListOfDocumentFilterViewModel)Filter).Initialize();
            Controller.DataTemplateSelector.AddDataTemplate(typeof(ListForEmpoyeeTeam), typeof(BridaZa.Documents.Views.ListOfDocument.ListOfDocumentsView));

            sessionService.Activity.LogActivity(Stuff.Services.Activity.EnumActivity.EntryToEmployeeTeam);
        }

        #region DELETE
        /// <summary>
        /// Returns true when the item is unprotected (id 0 or less) or protected by the current
        /// user. Otherwise it shows an OK box naming the protecting user, releases the session
        /// block on the current selection, and returns false.
        /// </summary>
        private bool CheckDocumentIsDeleted(int idUserProtected)
        {
            if (idUserProtected > 0 && idUserProtected != Identity.Id)
            {
                string userName = Principal.GetUsernameById(idUserProtected);
                var mbmv = new MessageBoxVM(LanguageDict.GetText("txtOpenStudyIsProtected", userName),
                                            LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_LIST, "Title"),
                                            MessageBoxButton.OK);
                mbmv.ButtonAction += MbmvAcceptOK;
                Controller.Response("ShowInnerWindow", new object[] { mbmv });

                sessionService.UnBlockStudy(CurrentSelectDocument.Id, CurrentSelectDocument.Type);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Does nothing unless the selection is a StudyElementModelView and
        /// CheckBlockAndAskQuestion, given CheckDocumentIsDeleted as its check, returns a value.
        /// </summary>
        public override void DeleteDocument()
        {
            if (CurrentSelectDocument is StudyElementModelView seModelView)
            {
                var result = CheckBlockAndAskQuestion(CheckDocumentIsDeleted, true);
                if (result.HasValue)
                {
                    int idUserProtected = result.Value;

                    MessageBoxVM mbmv;
                    // When Typ_badania is "badania", the confirmation requires a reason typed into
                    // a text field; other types get a plain OK/Cancel box.
                    if (seModelView.Typ_badania == "badania")
                    {
                        mbmv = new MessageBoxWithTextFieldModelView(LanguageDict.GetText("txt.BridaZa.Patients.Delete.ConfirmDelete", seModelView.Typ_badania),
                          LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_LIST, "Delete.Title"),
                          MessageBoxButton.OKCancel)
                        {
                            TextForDescription = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX, "Delete.ReasonForDelete"),
                            NeedFillDescription = true
                        };
                    }
                    else
                    {
                        mbmv = new MessageBoxVM(LanguageDict.GetText("txt.BridaZa.Patients.Delete.ConfirmDelete", seModelView.Typ_badania),
                          LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_LIST, "Delete.Title"),
                          MessageBoxButton.OKCancel);
                    }
                    mbmv.ButtonAction += Mbmv_ButtonActionDelete;
                    Controller.Response("ShowInnerWindow", new object[] { mbmv });
                }
            }
        }
        #endregion

        #region OPEN
        /// <summary>
        /// Casts the selection to StudyElementModelView, which throws if another row type is
        /// selected, and builds metadata from its type symbol and id; the edit variant below
        /// differs only in the open mode.
        /// </summary>
        public override void OpenDocumentInPreviewMode()
        {
            OpenDocumentFromSelectedItem(DocumentOpenMode.View, new PatientDocumentMetadata(DocumentType.GetDocumentType(((StudyElementModelView)CurrentSelectDocument).DocumentTypeSymbol), CurrentSelectDocument.Id));
        }
        public override void OpenDocumentInEditMode()
        {
            OpenDocumentFromSelectedItem(DocumentOpenMode.Edit, new PatientDocumentMetadata(DocumentType.GetDocumentType(((StudyElementModelView)CurrentSelectDocument).DocumentTypeSymbol), CurrentSelectDocument.Id));
        }
        #endregion
        #region MessegeBox

        /// <summary>
        /// Shows an OK-only inner message box that closes itself through MbmvAcceptOK.
        /// </summary>
        private void ShowMessageBoxWithOK(string text, string title)
        {
            var mbmv = new MessageBoxVM(text, title, MessageBoxButton.OK);
            mbmv.ButtonAction += MbmvAcceptOK;
            Controller.Response("ShowInnerWindow", new object[] { mbmv });
        }
        /// <summary>
        /// Sending null content to ShowInnerWindow closes the inner window.
        /// </summary>
        private void MbmvAcceptOK(object sender, MessageBoxResultReturn e)
        {
            Controller.Response("ShowInnerWindow", null);
        }
        #endregion
        /// <summary>
        /// A stored tick count below zero means no date, so -1 reads back as null, while a tick
        /// count of 0 reads back as a real date.
        /// </summary>
        private DateTime? GetDate(string name)
        {
            long temp = Identity.Settings.GetValue<long>(name);
            if (temp < 0)
                return null;
            return new DateTime(temp);
        }
        /// <summary>
        /// Stores the date as ticks, or as -1 for null, so that GetDate can read it back.
        /// </summary>
        private void SetDate(string name, DateTime? dateTime)
        {
            long temp = -1;
            if (dateTime != null)
                temp = dateTime.Value.Ticks;
            Identity.Settings.SetValue(name, temp, false);
            // Resetting showNextResult to 1 and then refreshing reloads the list from its start
            // after the setting changes.
            showNextResult = 1;
            RaisePropertyChanged(name);
            RefreshData();
        }
        /// <summary>
        /// Generic form of SetDate that stores the value without any conversion and has the same
        /// reload effect.
        /// </summary>
        private void SetValue<T>(string name, T value)
        {
            Identity.Settings.SetValue(name, value, false);
            showNextResult = 1;
            RaisePropertyChanged(name);
            RefreshData();
        }

        /// <summary>
        /// The members button and the header are built only under an
        /// IDockWindowControllerTeamsAndGroup controller, and the button is in place before the
        /// base reload runs.
        /// </summary>
        public override void RefreshData()
        {
            if (Controller is IDockWindowControllerTeamsAndGroup controller)
            {
                MembersButton = new MemberRelationButton(this, new ObjectFinderEmployeeTeam { Id = controller.IdData }, SupportTypeOfFinder);
            }
            base.RefreshData();
            if (Controller is IDockWindowControllerTeamsAndGroup controllerTeams)
            {
                // Blocks on .Result until the team request completes, so the caller's thread waits
                // for it.
                var request = controllerTeams.RequestServiceFactory
                    .Prepare()
                    .GetRepository<BridaZa.Database.Schemas.Repositories.EmployeeRepository>()
                    .GetEmployeeTeamsById(controllerTeams.IdData).Result;
                // A null response and a failed response both clear the header; only the failure is
                // logged, with the response message.
                if (request != null)
                {
                    if (request.IsSuccessStatusCode)
                    {
                        var data = request.GetAnswerObject<BridaZa.Database.Schemas.Transfers.Patients.EmployeeTeamData>();
                        Header = new EmployeeTeamListViewHeader(data.Name.Name, data.DateFrom, data.DateTo);                        
                    }
                    else
                    {
                        Header = null;
                        LogFile.Report(TraceEventType.Error, new Exception(request.Message));
                    }
                }
                else
                    Header = null;
            }

        }
        /// <summary>
        /// The explicit interface member forwards straight to the base ProtectUnprotect.
        /// </summary>
        void IListViewStudyModel<PrimaryElementStudyModelView>.ProtectUnprotect(PrimaryElementStudyModelView elem)
        {
            base.ProtectUnprotect(elem);
        }
    }
}
