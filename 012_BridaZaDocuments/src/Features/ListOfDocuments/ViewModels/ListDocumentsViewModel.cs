using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Windows;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.Features.Trees.Metadatas;
using BridaZa.Documents.ViewModels;
using BridaZa.Documents.ViewModels.ListOfDocuments;
using BridaZa.Stuff.Defaults;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.General.Data;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;

namespace BridaZa.Documents.Features.ListOfDocuments.ViewModels
{
    /// <summary>
    /// The list of documents inside a patient's, group's, employee's or team's window: the list
    /// query of ListViewModel with the window's bookmark, header, members button, the protect and
    /// delete checks and opening the selected row through the window's document factory.
    /// </summary>
    public abstract class ListDocumentsViewModel<T> : ListViewModel<T>, IListViewModel where T : PrimaryElementStudyModelView
    {
        protected readonly IBridaZaWindow bridaZaWindow;
        protected readonly ISessionService sessionService;
        protected string _prefix;
        private object header;
        private MemberRelationButton membersButton;
        private Dictionary<int, string> schoolYears;

        /// <summary>The window the list is in (a patient's, group's, employee's or team's).</summary>
        public new IDockWindowControllerWithListOfDocument Controller => (IDockWindowControllerWithListOfDocument)base.Controller;
        public object Header { get => header; set => SetProperty(ref header, value); }
        public MemberRelationButton MembersButton { get => membersButton; set => SetProperty(ref membersButton, value); }
        /// <summary>
        /// The filter's values under the names the view of the list of documents binds (those of the
        /// main list, ListOfDocumentViewModel): a value set reaches the filter, which queries again.
        /// </summary>
        public string TextFilter { get => DocumentFilter?.TextFilter; set => DocumentFilter.TextFilter = value; }
        public int SchoolYear { get => DocumentFilter?.SchoolYear ?? 0; set => DocumentFilter.SchoolYear = value; }
        public DateTime? StudySearchDateFrom { get => DocumentFilter?.StudySearchDateFrom; set => DocumentFilter.StudySearchDateFrom = value; }
        public DateTime? StudySearchDateTo { get => DocumentFilter?.StudySearchDateTo; set => DocumentFilter.StudySearchDateTo = value; }
        public string StudySearchDocumentStatus { get => DocumentFilter?.StudySearchDocumentStatus; set => DocumentFilter.StudySearchDocumentStatus = value; }
        public int StudySearchLimit { get => Filter?.LimitSearch ?? 0; set => Filter.LimitSearch = value; }
        public bool StudySearchShowDeleted { get => Filter?.ShowDeleted ?? false; set => Filter.ShowDeleted = value; }
        public Dictionary<int, string> SchoolYearCollection => schoolYears ??= YearSchool.CreateWithAny(DatabaseProvider);
        public List<KeyValuePair<string, string>> ListOfStatus => ListOfDocumentViewModel.GetListOfStatus();
        public IEnumerable<FilterLimitSearch> FilterLimitSearchCollection => FilterLimitSearch.GetFilterLimitSearchCollection;
        protected ListOfDocumentFilterViewModel DocumentFilter => Filter as ListOfDocumentFilterViewModel;
        protected LanguageDict LanguageDict => (LanguageDict)LanguageDict.Instance;
        /// <summary>The rows; a list puts a member it has just added at the top.</summary>
        public new System.Collections.ObjectModel.ObservableCollection<T> Documents => documents;

        /// <summary>The page shown, counted from 1 (ListViewModel counts the pages after the first).</summary>
        protected int showNextResult { get => NextShowResult + 1; set => NextShowResult = value - 1; }

        protected ListDocumentsViewModel(IBridaZaWindow bridaZaWindow, ISessionService session, IDockWindowControllerWithListOfDocument controller)
            : base(controller, Thread.CurrentPrincipal, bridaZaWindow.DatabaseProvider)
        {
            this.bridaZaWindow = bridaZaWindow;
            sessionService = session;
        }

        /// <summary>The window's own element (patient, group, employee, team) the members button adds to.</summary>
        protected virtual IObjectFinderElement GetObjectFinderPrimary() => null;

        /// <summary>
        /// The selected row's record, read again before it is protected or deleted: the study
        /// (badania) or the document of that id.
        /// </summary>
        protected virtual DataRow GetRow(int id)
        {
            using (var use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                var table = CurrentSelectDocument?.Type == "badania" ? "badania" : "document";
                var command = new SqlCommand($"SELECT * FROM {table} WHERE id = @id", use.Connection, use.Transaction);
                command.Parameters.AddWithValue("@id", id);
                var dt = new DataTable();
                using (var reader = command.ExecuteReader())
                    dt.Load(reader);
                return dt.Rows.Count == 0 ? null : dt.Rows[0];
            }
        }

        /// <summary>
        /// Locks the selected document for this session and hands the user who protected it
        /// (0: nobody) to the check. The id comes back when the check passes; otherwise the
        /// check has told the user why (and unlocked it) and null comes back.
        /// </summary>
        protected int? CheckBlockAndAskQuestion(Func<int, bool> check, bool logActivity)
        {
            if (CurrentSelectDocument == null)
                return null;
            var status = sessionService.CheckDocumentAndBlockIt(CurrentSelectDocument.Id, CurrentSelectDocument.Type, !logActivity);
            if (status != null && status.Status != BridaZa.Stuff.Services.Session.SessionDataStatusEnum.Opened)
            {
                ShowMessage(status.GetMessage(CurrentSelectDocument.Type));
                return null;
            }
            // A member row (a group's patient, a team's employee ...) has no protection of its own.
            var row = (CurrentSelectDocument as StudyElementModelView)?.Member == null ? GetRow(CurrentSelectDocument.Id) : null;
            int idUserProtected = 0;
            foreach (var column in new[] { "id_user_protected", "id_userProtected" })
                if (row != null && row.Table.Columns.Contains(column) && !row.IsNull(column))
                    idUserProtected = Convert.ToInt32(row[column]);
            if (!check(idUserProtected))
                return null;
            return idUserProtected;
        }

        /// <summary>
        /// The answer of the delete question: Yes/OK hides the document (a study keeps the reason
        /// typed) or, for a member row, removes the member from the window's element, as the
        /// employee's list does; anything else only unlocks it; the list is read again after a delete.
        /// </summary>
        protected void Mbmv_ButtonActionDelete(object sender, MessageBoxResultReturn e)
        {
            var doc = CurrentSelectDocument;
            if (doc == null)
                return;
            var member = (doc as StudyElementModelView)?.Member;
            if (e.Result == MessageBoxResult.Yes || e.Result == MessageBoxResult.OK)
            {
                if (member != null)
                    bridaZaWindow.RequestServiceFactory.Prepare().GetRepository<MemberRepository>().RemoveMember(GetObjectFinderPrimary(), member);
                else using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var reason = (sender as MessageBoxWithTextFieldModelView)?.Description;
                    var command = doc.Type == "badania"
                        ? new SqlCommand("UPDATE badania SET hidden = 1, przyczynaUsuniecia = @reason WHERE id = @id", use.Connection, use.Transaction)
                        : new SqlCommand("UPDATE document SET hidden = 1 WHERE id = @id", use.Connection, use.Transaction);
                    command.Parameters.AddWithValue("@id", doc.Id);
                    if (doc.Type == "badania")
                        command.Parameters.AddWithValue("@reason", (object)reason ?? DBNull.Value);
                    command.ExecuteNonQuery();
                }
            }
            sessionService.UnBlockStudy(doc.Id, doc.Type);
            Controller.Response("ShowInnerWindow", null);
            RefreshData();
        }

        /// <summary>
        /// Protects the row's document against changes, or takes the protection off: the document
        /// is locked for the session, the check lets only its protector (or anyone, when nobody
        /// protects it) go on, and the user is asked first.
        /// </summary>
        public virtual void ProtectUnprotect(T elem)
        {
            CurrentSelectDocument = elem;
            if (CurrentSelectDocument == null)
                return;
            var idUserProtected = CheckBlockAndAskQuestion(CheckProtectedUser, false);
            if (!idUserProtected.HasValue)
                return;
            var mbmv = new MessageBoxVM(LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC,
                    idUserProtected.Value > 0 ? "Protect.Message.UnProtectQuestion" : "Protect.Message.ProtectQuestion"),
                LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"), MessageBoxButton.YesNo);
            mbmv.ButtonAction += Mbmv_ButtonActionProtected;
            Controller.Response("ShowInnerWindow", new object[] { mbmv });
        }

        /// <summary>
        /// A document protected by another user is not changed: the user is told who protects it
        /// and the document is unlocked.
        /// </summary>
        protected bool CheckProtectedUser(int idUserProtected)
        {
            if (idUserProtected > 0 && idUserProtected != Identity.Id)
            {
                ShowMessage(LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_LIST_DOC, "Protect.Message.IsProtectBy", Principal.GetUsernameById(idUserProtected)));
                sessionService.UnBlockStudy(CurrentSelectDocument.Id, CurrentSelectDocument.Type);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Yes toggles the protection as the database holds it now (a study keeps it in
        /// id_userProtected, a document in id_user_protected); the document is unlocked either way.
        /// </summary>
        protected void Mbmv_ButtonActionProtected(object sender, MessageBoxResultReturn e)
        {
            var doc = CurrentSelectDocument;
            if (doc == null)
                return;
            if (e.Result == MessageBoxResult.Yes)
            {
                var (table, column) = doc.Type == "badania" ? ("badania", "id_userProtected") : ("document", "id_user_protected");
                using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var command = new SqlCommand($"UPDATE {table} SET {column} = CASE WHEN {column} IS NULL THEN @user ELSE NULL END WHERE id = @id", use.Connection, use.Transaction);
                    command.Parameters.AddWithValue("@user", Identity.Id);
                    command.Parameters.AddWithValue("@id", doc.Id);
                    command.ExecuteNonQuery();
                }
            }
            Controller.Response("ShowInnerWindow", null);
            sessionService.UnBlockStudy(doc.Id, doc.Type);
            RefreshData();
        }

        /// <summary>
        /// The selected study's activity history, in its window, as the list of documents opens it.
        /// </summary>
        public override void ShowDocumentActivity()
        {
            if (CurrentSelectDocument != null)
                bridaZaWindow.ExecuteAction(BridaZa.Documents.ViewModels.ListOfDocumentViewModel.OPEN_ACTIVITY, CurrentSelectDocument.Id);
        }

        /// <summary>
        /// Opens the selected row's document through the window's document factory: a study by its
        /// id, a row of the document table by its type (a note when the row names none) and id. A
        /// row of a member (patient, group, team, employee) is no document and opens nothing here.
        /// </summary>
        protected void OpenDocumentFromSelectedItem(DocumentOpenMode mode, PatientDocumentMetadata metadata)
        {
            if (metadata == null)
                return;
            var rowType = CurrentSelectDocument?.Type;
            if (rowType == "document" || metadata.TargetDocumentType?.TableName == "document")
            {
                if (Controller is IDockWindowWithInnerWindow dockWindow)
                    bridaZaWindow.DocumentManager(dockWindow).OpenDocument(mode, metadata.TargetDocumentType?.TableName == "document"
                        ? metadata : new PatientDocumentMetadata(DocumentType.NOTE, metadata.Id));
            }
            else if (rowType == "badania" || metadata.TargetDocumentType?.TableName == "badanie")
                bridaZaWindow.TaskOpenBadanieAlertWrongMode(metadata.Id, mode);
        }

        private void ShowMessage(string text)
        {
            var mbmv = new MessageBoxVM(text, Title, MessageBoxButton.OK);
            mbmv.ButtonAction += (s, e) => Controller.Response("ShowInnerWindow", null);
            Controller.Response("ShowInnerWindow", new object[] { mbmv });
        }
    }
}
