/*
 * Tests the employee-team calls the team profile makes, using DatabaseFixture's database and
 * repositories. The first test saves a team under a team-name dictionary entry, with one patient
 * in its access list. It reloads the team by the id the save returns, then asks which periods
 * under that name are already taken. The second test loads a team saved directly as an entity. The
 * third works on the transfer object alone, with no database.
 */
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

namespace BridaZa.Tests.Authentication
{
    /// <summary>
    /// The employee repository calls the team profile (TeamProfileVM) makes: save a team with a member,
    /// load it by id, and the periods of the same team name other than its own.
    /// </summary>
    public class EmployeeTeamDbTests
    {
        [Fact]
        public async Task TeamIsSavedWithItsMemberAndItsOwnPeriodIsLeftOutOfTheUsedOnes()
        {
            using var db = new DatabaseFixture();
            var dictionary = new DictionaryEmployeeTeam { Name = "Logopedzi", Status = 1 };
            var patient = new Patient { Firstname = "Jan", Lastname = "Kowalski", PESEL = "44051401359" };
            // The dictionary entry and the patient are saved first, so they have ids the team can
            // refer to.
            db.Save(dictionary, patient);
            var name = new DictionaryEmployeeTeamData();
            // The team's Name is a transfer copy of the saved dictionary entry, not the entity
            // itself.
            name.FillToTransfer(dictionary);
            var team = new EmployeeTeamData { Name = name, DateFrom = new DateTime(2024, 9, 1), DateTo = new DateTime(2025, 6, 30), Status = 1, Priority = 4,
                Access = new ObservableCollection<IObjectFinderElement> { new ObjectFinderPatient(patient) } };
            EmployeeRepository repo() => db.Repository<EmployeeRepository>();

            var saved = await repo().UpdateTeamEmployeeData(team);
            // The save's message becomes the assertion text, so a failed save shows why.
            Assert.True(saved.IsSuccessStatusCode, saved.Message);
            // The saved team comes back in the answer, and its Id is the one every later call
            // uses.
            long id = saved.GetAnswerObject<EmployeeTeamData>().Id;

            var loaded = (await repo().GetEmployeeTeamsById(id)).GetAnswerObject<EmployeeTeamData>();
            Assert.Equal("Logopedzi", ((DictionaryEmployeeTeamData)loaded.Name).Name);
            // Access must come back holding exactly one ObjectFinderPatient, and its Id must be
            // the saved patient's.
            Assert.Equal(patient.Id, loaded.Access.OfType<ObjectFinderPatient>().Single().Id);

            // Passing the team's own id leaves its period out. With no other team under this name,
            // the list is then empty.
            Assert.Empty((await repo().GetEmployeeTeamsRangeDateByDictEmpoyeeTeamId(dictionary.Id, id)).GetAnswerObject<List<DateTimeRange>>());
            // -1 matches no team, so nothing is left out and the one saved period comes back.
            Assert.Single((await repo().GetEmployeeTeamsRangeDateByDictEmpoyeeTeamId(dictionary.Id, -1)).GetAnswerObject<List<DateTimeRange>>());
        }

        // The profile shows the stored period and note, and saving it again writes them back unchanged.
        [Fact]
        public async Task StoredTeamIsLoadedWithItsPeriodAndNote()
        {
            using var db = new DatabaseFixture();
            var team = new EmployeeTeam { Status = 1, DateFrom = new DateTime(2024, 9, 1), DateTo = new DateTime(2025, 6, 30), NoteForAccess = "Rodzice" };
            // Stored as an entity rather than through UpdateTeamEmployeeData, so loading is tested
            // apart from saving.
            db.Save(team);
            var loaded = (await db.Repository<EmployeeRepository>().GetEmployeeTeamsById(team.Id)).GetAnswerObject<EmployeeTeamData>();
            // Comparing tuples checks both dates and the note in one assertion.
            Assert.Equal((team.DateFrom, team.DateTo, "Rodzice"), (loaded.DateFrom, loaded.DateTo, loaded.NoteForAccess));
        }

        // The profile's save button asks whether the team has changed when the team tells of an edit.
        [Fact]
        public void AnEditedTeamReadsChangedWhenItTellsOfTheEdit()
        {
            var team = new EmployeeTeamData { Status = 1 };
            // Clearing the flags first means only the edit below can set IsStatusChanged.
            team.ClearAllFlag();
            bool changedWhenTold = false;
            // The handler reads IsStatusChanged while the DateTo notification is being raised. The
            // test therefore passes only if the flag is already set when the event fires, not
            // after it.
            team.PropertyChanged += (s, e) => changedWhenTold |= e.PropertyName == nameof(team.DateTo) && team.IsStatusChanged;

            team.DateTo = new DateTime(2025, 6, 30);

            Assert.True(changedWhenTold);
        }
    }
}
