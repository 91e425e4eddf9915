using System.Collections.Generic;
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
    /// A patient the group window's members button adds (MemberRelationButton joins it, ListForPatientGroup puts its
    /// finder element at the top of the list) and deleted before the list is read again leaves the group.
    /// </summary>
    public class AddedMemberDeleteTests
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
        public async Task APatientAddedByTheMembersButtonAndDeletedLeavesTheGroup()
        {
            using var db = new DatabaseFixture();
            var patient = new Patient { Firstname = "Jan", Lastname = "Kowalski", PESEL = "44051401359" };
            var group = new PatientGroup { Status = 1 };
            db.Save(patient, group);
            var primary = new ObjectFinderPatientGroup { Id = group.Id };
            var types = new List<string> { nameof(ObjectFinderPatient) };
            var found = Assert.Single((await db.Repository<MemberRepository>().GetCollection("kowal", types, primary, 0, 20)).Items);
            Assert.True(db.Repository<MemberRepository>().AddMember(primary, found));
            var row = new StudyElementModelView(new GroupList(), found, null);

            // The group's delete asks the patient's question, and the answer removes the member instead of hiding a note.
            Assert.Equal("pacjenci", row.Type);
            Assert.True(db.Repository<MemberRepository>().RemoveMember(primary, row.Member));
            Assert.Equal(patient.Id, Assert.Single((await db.Repository<MemberRepository>().GetCollection("kowal", types, primary, 0, 20)).Items).Id);
        }
    }
}
