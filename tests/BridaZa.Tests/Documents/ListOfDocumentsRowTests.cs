/*
 * Checks three things about the patients' document list. Each row's buttons act on that row, not
 * on the list's current selection. A protected row saved through DocumentTableAdapter is sent to
 * the database. DocumentFactory.IsEditOpening tells the edit opening modes from the preview ones.
 * A recording PatientList stands in for the list view model, and unreachable SQL Server endpoints
 * show that an update was attempted.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BridaZa.Database.Basics;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.ViewModels.ListOfDocuments;
using BridaZa.MainContentGov.Badania;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using Xunit;

namespace BridaZa.Tests.Documents
{
    public class ListOfDocumentsRowTests
    {
        /// <summary>A patient's list as its rows see it: what was done, on which selected row.</summary>
        private class PatientList : IListViewStudyModel<PrimaryElementStudyModelView>
        {
            /// <summary>
            /// SelectDocument sets this, and every recorded action reads its Id. ProtectUnprotect
            /// uses its argument instead.
            /// </summary>
            public IListElement Selected;
            public readonly List<string> Done = new List<string>();
            public void SelectDocument(IListElement element) => Selected = element;
            public void OpenDocumentInPreviewMode() => Done.Add("preview " + Selected.Id);
            public void OpenDocumentInEditMode() => Done.Add("edit " + Selected.Id);
            public void DeleteDocument() => Done.Add("delete " + Selected.Id);
            public void ShowDocumentActivity() => Done.Add("activity " + Selected.Id);
            public void ProtectUnprotect(PrimaryElementStudyModelView elem) => Done.Add("protect " + elem.Id);
            public void AddElementToList(BridaZa.Database.Schemas.Transfers.GroupsAndTeams.IObjectFinderElement element) { }
        }

        [Fact]
        public void EachButtonOfAPatientsRowActsOnItsOwnRow()
        {
            // Only the id and type columns are given, which is all a row model reads here.
            var table = new DataTable();
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("type", typeof(string));
            table.Rows.Add(1, "badania");
            table.Rows.Add(2, "badania");
            var list = new PatientList();
            var first = new StudyElementModelView(list, table.Rows[0]);
            var second = new StudyElementModelView(list, table.Rows[1]);
            // The first row is selected, but the commands run on the second. "2" in every entry
            // shows that each command selects its own row first.
            list.Selected = first;

            second.ButtonsAction.EditCommand.Execute();
            second.ButtonsAction.PreviewCommand.Execute();
            second.ButtonsAction.DeleteCommand.Execute();
            second.ButtonsAction.ActivityCommand.Execute();
            second.ProtectStudyCommand.Execute();

            Assert.Equal(new[] { "edit 2", "preview 2", "delete 2", "activity 2", "protect 2" }, list.Done);
        }

        [Fact]
        public void TheProtectedRowOfTheListGoesToItsOwnDataSetsAdapter()
        {
            var table = new BridaZa.Database.Documents.badaniaDataTable();
            var row = table.NewRow();
            row["id"] = 5;
            row["id_userProtected"] = 3;
            table.Rows.Add(row);
            // Port 1 on loopback with a one-second timeout makes the connection fail fast with a
            // SqlException.
            var adapter = new DocumentTableAdapter(new ConnectionParameters(new SqlConnection("Data Source=127.0.0.1,1;Connect Timeout=1")));

            // The row's table is the adapter's own, so the update reaches the database (none here).
            Assert.IsType<SqlException>(Record.Exception(() => adapter.Update(row)));
        }

        [Fact]
        public void AnEditTakesTheLockAndNeedsTheEditRightAPreviewDoesNot()
        {
            // The modes the callers pass: the lists' preview and edit (under its other names), a new
            // therapy programme opened by id, a preview of a deleted patient's study.
            foreach (var mode in new[] { DocumentOpenMode.Edit, DocumentOpenMode.Edition, DocumentOpenMode.Default, DocumentOpenMode.New })
                Assert.True(DocumentFactory.IsEditOpening(mode));
            // Adding the ForceEditOnInactivePatient flag to Preview still counts as a preview.
            foreach (var mode in new[] { DocumentOpenMode.Preview, DocumentOpenMode.ReadOnlyPatientDeleted, DocumentOpenMode.Preview | DocumentOpenMode.ForceEditOnInactivePatient })
                Assert.False(DocumentFactory.IsEditOpening(mode));
        }
    }
}
