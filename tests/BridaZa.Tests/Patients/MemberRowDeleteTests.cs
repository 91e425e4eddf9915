using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.ViewModels.ListOfDocuments;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Tests.Database;
using Xunit;

namespace BridaZa.Tests.Patients
{
    /// <summary>
    /// Deleting a patient's row in a group's list of documents: the list (a WPF type that can't load here) hands the
    /// row's member, read or just added by the members button, to MemberRepository.RemoveMember with the group, and hides
    /// a document only for a row that has none.
    /// </summary>
    public class MemberRowDeleteTests
    {
        private class GroupList : IListViewModel
        {
            public void OpenDocumentInPreviewMode() { }
            public void OpenDocumentInEditMode() { }
            public void DeleteDocument() { }
            public void ShowDocumentActivity() { }
            public void SelectDocument(IListElement element) { }
            public void AddElementToList(IObjectFinderElement element) { }
        }

        [Fact]
        public async Task AMemberRowsDeleteRemovesTheMembershipAndHidesNoDocument()
        {
            using var db = new DatabaseFixture();
            var patient = new Patient { Firstname = "Jan", Lastname = "Kowalski", PESEL = "44051401359" };
            var group = new PatientGroup { Status = 1, Patients = new HashSet<Patient> { patient } };
            db.Save(patient, group);
            var primary = new ObjectFinderPatientGroup { Id = group.Id };

            // The group list's query rows: its patient, and a note that has the same id.
            var table = new DataTable();
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("type", typeof(string));
            table.Rows.Add(patient.Id, "pacjenci");
            table.Rows.Add(patient.Id, "document");
            var member = new StudyElementModelView(new GroupList(), table.Rows[0]).Member;
            Assert.Null(new StudyElementModelView(new GroupList(), table.Rows[1]).Member);
            // A patient the members button has just put at the top of the list (its finder element) is such a member row too.
            Assert.IsType<ObjectFinderPatient>(new StudyElementModelView(new GroupList(), new ObjectFinderPatient { Id = patient.Id }, null).Member);

            Assert.True(db.Repository<MemberRepository>().RemoveMember(primary, member));
            // No longer in the group, so the members button offers the patient again.
            var found = await db.Repository<MemberRepository>().GetCollection("kowal", new List<string> { nameof(ObjectFinderPatient) }, primary, 0, 20);
            Assert.Equal(patient.Id, Assert.Single(found.Items).Id);
        }
    }
}
