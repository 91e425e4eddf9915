/*
 * Runs PatientRepository against a fresh DatabaseFixture in each test. Entities are saved through
 * the fixture, and then the repository is asked how a patient, given by name and PESEL, stands for
 * a given user. Two tests cover matching, the deleted and restricted states, and UndeletePatient.
 * The third stores PatientData through UpdatePatientData, reads it back by id and saves edits to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Repositories.Enums;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Tests.Database;
using Xunit;

namespace BridaZa.Tests.Patients
{
    /// <summary>
    /// The repository calls the patient profile makes before it saves a new patient, over SQLite.
    /// </summary>
    public class PatientProfileRepositoryTests
    {
        /// <summary>
        /// The given name is used as both FirstName and UserName, so calls with different names
        /// give distinct users.
        /// </summary>
        private static Employee User(string name) => new Employee { FirstName = name, LastName = "Nowak", UserName = name, Role = "Terapeuta", DateCreated = DateTime.UtcNow };

        [Fact]
        public async Task NewPatientMatchesAStoredOneByNameAndPeselOrByPeselAlone()
        {
            using var db = new DatabaseFixture();
            var user = User("anna");
            var patient = new Patient { Firstname = "Jan", Lastname = "Kowalski", PESEL = "44051401359", Employees = new HashSet<Employee> { user } };
            // Saving assigns the ids that patient.Id and user.Id are read from below.
            db.Save(user, patient);
            var repo = db.Repository<PatientRepository>();

            Assert.Equal(new KeyValuePair<PatientStateInDatabaseEnum, int>(PatientStateInDatabaseEnum.Occurs, patient.Id),
                await repo.HasPatientByNameOrPESEL("Jan", "Kowalski", "44051401359", user.Id));
            // Another name with the same PESEL still matches, so the PESEL alone is enough.
            Assert.Equal(PatientStateInDatabaseEnum.Occurs, (await repo.HasPatientByNameOrPESEL("Janusz", "Nowak", "44051401359", user.Id)).Key);
            // An empty PESEL falls back to matching by name.
            Assert.Equal(PatientStateInDatabaseEnum.Occurs, (await repo.HasPatientByNameOrPESEL("Jan", "Kowalski", "", user.Id)).Key);
            // The same name with a different PESEL is no match, and NotExit comes with -1 in place
            // of an id.
            Assert.Equal(new KeyValuePair<PatientStateInDatabaseEnum, int>(PatientStateInDatabaseEnum.NotExit, -1),
                await repo.HasPatientByNameOrPESEL("Jan", "Kowalski", "02070803628", user.Id));
        }

        [Fact]
        public async Task PatientOfAnotherUserIsRestrictedAndADeletedOneIsBroughtBack()
        {
            using var db = new DatabaseFixture();
            var user = User("anna");
            var other = User("ewa");
            var patient = new Patient { Firstname = "Jan", Lastname = "Kowalski", PESEL = "44051401359", IsDeleted = true, Employees = new HashSet<Employee> { user } };
            db.Save(user, other, patient);
            var repo = db.Repository<PatientRepository>();

            // The answer depends on the user who asks: the user the deleted patient is not linked
            // to gets the restricted variant, and the linked user gets plain Deleted.
            Assert.Equal(PatientStateInDatabaseEnum.DeletedWithRestrict, (await repo.HasPatientByNameOrPESEL("Jan", "Kowalski", "44051401359", other.Id)).Key);
            Assert.Equal(PatientStateInDatabaseEnum.Deleted, (await repo.HasPatientByNameOrPESEL("Jan", "Kowalski", "44051401359", user.Id)).Key);

            // UndeletePatient returns the patient's id. Afterwards the same pair of queries gives
            // Occurs and OccursWithRestict, so the restriction follows the link to users, not the
            // deletion.
            Assert.Equal(patient.Id, await repo.UndeletePatient("Jan", "Kowalski", "44051401359", user.Id));
            Assert.Equal(PatientStateInDatabaseEnum.Occurs, (await repo.HasPatientByNameOrPESEL("Jan", "Kowalski", "44051401359", user.Id)).Key);
            Assert.Equal(PatientStateInDatabaseEnum.OccursWithRestict, (await repo.HasPatientByNameOrPESEL("Jan", "Kowalski", "44051401359", other.Id)).Key);
        }

        // The profile's save button is off for a patient as read and as saved; the edits of a stored
        // patient (its own data and a contact's) reach the repository.
        [Fact]
        public async Task AStoredPatientsEditsAreSavedAndComeBackUnchanged()
        {
            using var db = new DatabaseFixture();
            var repo = db.Repository<PatientRepository>();
            // A PatientData without an id is stored as a new patient. The result is cast because
            // UpdatePatientData returns a wider type, and its Id is the id the new row was stored
            // under.
            var id = ((PatientData)await repo.UpdatePatientData(new PatientData { Firstname = "Jan", Lastname = "Kowalski" })).Id;
            var patient = (await repo.GetPatientById(id)).GetAnswerObject<PatientData>();
            Assert.False(patient.IsStatusChanged);

            patient.Lastname = "Nowak";
            // ExtensionData and its ContactToMother are already present on a patient that has just
            // been read, so the contact can be edited in place.
            patient.ExtensionData.ContactToMother.OneName = "Ewa";
            Assert.False(((PatientData)await repo.UpdatePatientData(patient)).IsStatusChanged);

            var read = (await repo.GetPatientById(id)).GetAnswerObject<PatientData>();
            Assert.Equal(("Nowak", "Ewa"), (read.Lastname, read.ExtensionData.ContactToMother.OneName));
        }
    }
}
