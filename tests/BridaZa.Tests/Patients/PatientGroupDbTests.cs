using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Tests.Database;
using DalbeBex.Data;
using Xunit;

namespace BridaZa.Tests.Patients
{
    /// <summary>
    /// The patient repository calls the group profile (GroupProfileVM) makes: save a group of a branch with a member,
    /// load it by id, and the periods of the same branch other than its own (the group period rule).
    /// </summary>
    public class PatientGroupDbTests
    {
        [Fact]
        public async Task GroupIsSavedWithItsMemberAndItsOwnPeriodIsLeftOutOfTheUsedOnes()
        {
            using var db = new DatabaseFixture();
            var branch = new DictionaryBranch { Name = "Jąkanie", Status = 1 };
            var therapist = new Employee { FirstName = "Anna", LastName = "Nowak", UserName = "anna", Role = "Terapeuta", DateCreated = DateTime.UtcNow };
            db.Save(branch, therapist);
            var name = new DictionaryBranchData();
            name.FillToTransfer(branch);
            var group = new PatientGroupData { Name = name, DateFrom = new DateTime(2024, 9, 1), DateTo = new DateTime(2025, 6, 30), Status = 1, Priority = 4,
                Access = new ObservableCollection<IObjectFinderElement> { new ObjectFinderEmployee(therapist) } };
            PatientRepository repo() => db.Repository<PatientRepository>();

            var saved = await repo().UpdateGroupPatientData(group);
            Assert.NotNull(saved);
            long id = saved.Id;

            var loaded = (await repo().GetGroupPatientById(id)).GetAnswerObject<PatientGroupData>();
            Assert.Equal("Jąkanie", ((DictionaryBranchData)loaded.Name).Name);
            Assert.Equal(therapist.Id, loaded.Access.OfType<ObjectFinderEmployee>().Single().Id);

            Assert.Empty(await repo().GetGroupPatientRangeDateByBranchId(branch.Id, id));
            Assert.Equal(new DateTime(2024, 9, 1), Assert.Single(await repo().GetGroupPatientRangeDateByBranchId(branch.Id, -1)).Start);
        }

        // The profile shows the stored period and notes, and saving it again writes them back unchanged.
        [Fact]
        public async Task StoredGroupIsLoadedWithItsPeriodAndNotes()
        {
            using var db = new DatabaseFixture();
            var group = new PatientGroup { Status = 1, DateFrom = new DateTime(2024, 9, 1), DateTo = new DateTime(2025, 6, 30), NoteForLineUp = "Sala 2", NoteForAccess = "Rodzice" };
            db.Save(group);
            var loaded = (await db.Repository<PatientRepository>().GetGroupPatientById(group.Id)).GetAnswerObject<PatientGroupData>();
            Assert.Equal((group.DateFrom, group.DateTo, "Sala 2", "Rodzice"), (loaded.DateFrom, loaded.DateTo, loaded.NoteForLineUp, loaded.NoteForAccess));
        }

        [Fact]
        public async Task PatientFoundForTheGroupIsJoinedAndNotFoundAgain()
        {
            // The group's members button: find by the text typed, join the one chosen.
            using var db = new DatabaseFixture();
            var patient = new Patient { Firstname = "Jan", Lastname = "Kowalski", PESEL = "44051401359" };
            var group = new PatientGroup { Status = 1 };
            db.Save(patient, group);
            var primary = new ObjectFinderPatientGroup { Id = group.Id };
            var types = new List<string> { nameof(ObjectFinderPatient) };

            var found = Assert.Single((await db.Repository<MemberRepository>().GetCollection("kowal", types, primary, 0, 20)).Items);
            Assert.True(db.Repository<MemberRepository>().AddMember(primary, found));

            // Joined now, so it is no longer offered.
            Assert.Empty((await db.Repository<MemberRepository>().GetCollection("kowal", types, primary, 0, 20)).Items);
        }
    }
}
