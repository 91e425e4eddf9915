/*
 * Exercises the schema repositories and the request dispatch against the DatabaseFixture's
 * database. Each test opens a fresh fixture, seeds entities with db.Save or writes through a
 * repository got from db.Repository<T>(), then reads back through a second repository or through
 * raw SQL on a new session. Request tests cast db.Prepare() to IRequestServiceExecute and send
 * RequestQuery objects built with AddPath and AddArgument. They then check the answer's
 * HttpStatusCode and the object taken out with GetAnswerObject.
 */
using BridaZa.Database.Requests;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Documents;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Database.Schemas.Transfers.Validators;
using System;
using System.Collections.Generic;
using System.Net;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.OrganizationalUnits;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace BridaZa.Tests.Database
{
    public class RepositoryTests
    {
        [Fact]
        public async Task SettingRepositoryStoresAndReadsTheOrganizationalUnit()
        {
            using var db = new DatabaseFixture();
            var repo = db.Repository<SettingRepository>();
            // A fresh database holds no organizational unit, so the first read is null before the
            // update stores one.
            Assert.Null(await repo.GetOranizationalUnit());
            var saved = await repo.UpdateOrgranizationalUnit(new OrganizationalUnitData { Name = "Poradnia", Address = "Długa 1", PostalCode = "00-001", Place = "Gdańsk" });
            // An Id above zero shows the update returned the stored unit with the key it was
            // given.
            Assert.True(saved.Id > 0);
            var read = await db.Repository<SettingRepository>().GetOranizationalUnit();
            // PostalCode is stored but left out of this comparison.
            Assert.Equal(("Poradnia", "Długa 1", "Gdańsk"), (read.Name, read.Address, read.Place));
            // The unit just read starts with IsStatusChanged false, so only a later edit marks it.
            Assert.False(read.IsStatusChanged);
        }

        [Fact]
        public async Task DictionaryRepositoryListsTheRoomsOfTheDictionary()
        {
            using var db = new DatabaseFixture();
            // One room has status 1 and one has status 0, so the listing shows the filter rather
            // than a plain read of every row.
            db.Save(new DictionaryRoom { Name = "Sala 1", Status = 1 }, new DictionaryRoom { Name = "Sala 2", Status = 0 });
            var rooms = await db.Repository<DictionaryRepository>().GetDictionary<DictionaryRoomData>();
            // A room with status 0 is switched off and not listed.
            Assert.Equal(new[] { "Sala 1" }, rooms.Select(x => x.Name));
        }

        [Fact]
        public async Task PatientRepositoryStoresThePatientAndReadsItBack()
        {
            using var db = new DatabaseFixture();
            var repo = db.Repository<PatientRepository>();
            var saved = (PatientData)await repo.UpdatePatientData(new PatientData { Firstname = "Jan", Lastname = "Kowalski", PESEL = "44051401359" });
            Assert.True(saved.Id > 0);
            // GetPatientById answers with a wrapper, and GetAnswerObject<PatientData>() takes the
            // patient out of it.
            var read = (await repo.GetPatientById(saved.Id)).GetAnswerObject<PatientData>();
            Assert.Equal(("Jan", "Kowalski", "44051401359"), (read.Firstname, read.Lastname, read.PESEL));
        }

        [Fact]
        public void EmployeeCertificateRuleRefusesANumberAnotherEmployeeHolds()
        {
            using var db = new DatabaseFixture();
            var holder = new Employee { FirstName = "Anna", LastName = "Nowak", UserName = "anna", DateCreated = DateTime.UtcNow };
            db.Save(holder, new EmployeeCertificate { Employee = holder, CertificateNumber = "12/2013/KOZE", DocumentType = "KOZE" });
            var certificate = new EmployeeCertificateData();
            // The stored certificate belongs to the holder, but the rule is built for the id
            // holder.Id + 1, so that number counts as held by another employee.
            EmployeeValidator.AddRuleCorrectCertyficateNumber(certificate.Validator, () => certificate.CertificateNumber, certificate, "KOZE", holder.Id + 1, db);
            // With spaces around it and in lower case, the same number is still expected to clash:
            // " 12/2013/koze " against the stored "12/2013/KOZE".
            certificate.CertificateNumber = " 12/2013/koze ";
            certificate.Validator.ValidateAll();
            Assert.True(certificate.HasErrors);
            // A number nobody holds passes, and the new ValidateAll run clears the earlier error.
            certificate.CertificateNumber = "13/2013/KOZE";
            certificate.Validator.ValidateAll();
            Assert.False(certificate.HasErrors);
        }

        [Fact]
        public async Task DocumentNoteRepositoryStoresTheNoteWithItsDocument()
        {
            using var db = new DatabaseFixture();
            var repo = db.Repository<DocumentNoteRepository>();
            // Made from a patient's tree, the note is related to the patient as the document factory relates it.
            var note = new DocumentNoteData { Description = "Wizyta", Content = "Notatka", Place = "Gdańsk", Date = new DateTime(2024, 3, 1),
                Document = new DocumentData { DocumentType = "NOTE", DateCreate = new DateTime(2024, 3, 1),
                    DocumentPatients = new() { new DocumentPatientData { IdPatient = 5, RelationType = (int)BridaZa.Documents.Enums.DocumentPersonRelationTypeEnum.Related } } } };
            // One call saves the note together with its nested document and that document's
            // patient link.
            var saved = await repo.UpdateDocumentNoteData(note);
            Assert.True(saved.Id > 0);
            var read = await db.Repository<DocumentNoteRepository>().GetDocumentNoteById(saved.Id);
            Assert.Equal(("Wizyta", "Notatka", "NOTE"), (read.Description, read.Content, read.Document.DocumentType));
            // The stored document gets a non-empty DocumentId, although the note passed none.
            Assert.False(string.IsNullOrEmpty(read.Document.DocumentId));
            // The patient's list of documents joins its notes by that relation (relation_type = 3).
            using var session = db.SessionFactory.OpenSession();
            // The link table is read directly on a new session, with ref_patient 5 as given in
            // DocumentPatients.
            Assert.Equal(1L, Convert.ToInt64(session.CreateSQLQuery("SELECT COUNT(*) FROM document_to_patient WHERE ref_patient = 5 AND relation_type = 3").UniqueResult()));
        }

        [Fact]
        public async Task UnknownPathIsAnsweredNotFound()
        {
            using var db = new DatabaseFixture();
            // No handler matches the path "nothing", so the dispatcher answers NotFound rather
            // than throwing.
            var answer = await ((IRequestServiceExecute)db.Prepare()).ExecuteAsync(new RequestQuery(RequestQueryType.GET).AddPath("nothing"));
            Assert.Equal(HttpStatusCode.NotFound, answer.Code);
        }

        [Fact]
        public async Task FailedPatientRequestIsAnsweredWithAnError()
        {
            using var db = new DatabaseFixture();
            // The path "patient" is known, so this is not NotFound; the failing request under it
            // is answered with InternalServerError.
            var answer = await ((IRequestServiceExecute)db.Prepare()).ExecuteAsync(new RequestQuery(RequestQueryType.GET).AddPath("patient", "nothing"));
            Assert.Equal(HttpStatusCode.InternalServerError, answer.Code);
        }

        [Fact]
        public async Task DocumentRepositoryUpdatesKnownLinksAndAddsNewOnes()
        {
            using var db = new DatabaseFixture();
            var repo = db.Repository<DocumentRepository>();
            // First save: one link to patient 5 with status 1.
            var document = new DocumentData { DocumentType = "KOZE", DocumentPatients = new() { new DocumentPatientData { IdPatient = 5, Status = 1 } } };
            var saved = (await repo.UpdateDocumentData(document)).GetAnswerObject<DocumentData>();
            Assert.Equal(5, saved.DocumentPatients.Single().IdPatient);

            // The second save changes the known link's status and adds a link to patient 6 that
            // has no Id yet. The repository must therefore update the first row and insert the
            // second.
            saved.DocumentPatients[0].Status = 2;
            saved.DocumentPatients.Add(new DocumentPatientData { IdPatient = 6 });
            await repo.UpdateDocumentData(saved);
            var read = (await db.Repository<DocumentRepository>().GetDocumentById(saved.Id)).GetAnswerObject<DocumentData>();
            // Sorted, the expected pairs are (5, 2) and (6, 0): the new link, given no status,
            // reads back with 0.
            Assert.Equal(new[] { (5L, 2), (6L, 0) }, read.DocumentPatients.Select(x => (x.IdPatient, x.Status)).OrderBy(x => x));
            // The patient 5 link keeps the Id it got on the first save, so it was updated in place
            // and not deleted and inserted again.
            Assert.Equal(saved.DocumentPatients[0].Id, read.DocumentPatients.Single(x => x.IdPatient == 5).Id);
        }

        [Fact]
        public async Task MemberRepositoryListsTheEmployeesNotYetInTheGroup()
        {
            using var db = new DatabaseFixture();
            var inGroup = new Employee { FirstName = "Anna", LastName = "Nowak", UserName = "anna", DateCreated = DateTime.UtcNow };
            var other = new Employee { FirstName = "Jan", LastName = "Kos", UserName = "jan", DateCreated = DateTime.UtcNow };
            // Only Anna is in the group; Jan is stored but outside it.
            var group = new PatientGroup { Status = 1, Employees = new HashSet<Employee> { inGroup } };
            db.Save(inGroup, other, group);
            // There is no search text (null) and only the employee kind is asked for, with the
            // group as the primary element.
            var result = await db.Repository<MemberRepository>().GetCollection(null, new List<string> { nameof(ObjectFinderEmployee) },
                new ObjectFinderPatientGroup { Id = group.Id }, 0, 10);
            // The name is the first name and the last name joined by a space, so Jan comes back as
            // "Jan Kos".
            Assert.Equal(new[] { "Jan Kos" }, result.Items.Select(x => x.Name));
            Assert.IsType<ObjectFinderEmployee>(result.Items[0]);
        }

        [Fact]
        public async Task MembersOfAGroupAreAnsweredWithTheMembersList()
        {
            using var db = new DatabaseFixture();
            var employee = new Employee { FirstName = "Anna", LastName = "Nowak", UserName = "anna", DateCreated = DateTime.UtcNow };
            var group = new PatientGroup { Status = 1, Employees = new HashSet<Employee> { employee } };
            db.Save(employee, group);
            // GET on "members" with the group passed as argument elem1 answers with the group's
            // own members, the opposite of the GetCollection listing above.
            var answer = await ((IRequestServiceExecute)db.Prepare()).ExecuteAsync(new RequestQuery(RequestQueryType.GET).AddPath("members")
                .AddArgument("elem1", new ObjectFinderPatientGroup { Id = group.Id }));
            Assert.Equal(new[] { "Anna Nowak" }, answer.GetAnswerObject<List<IObjectFinderElement>>().Select(x => x.Name));
        }

        [Fact]
        public async Task PutOfAnEmployeeMemberStoresTheLink()
        {
            using var db = new DatabaseFixture();
            var employee = new Employee { FirstName = "Anna", LastName = "Nowak", UserName = "anna", DateCreated = DateTime.UtcNow };
            var group = new PatientGroup { Status = 1 };
            db.Save(employee, group);
            // PUT on user/members passes the employee's Id and the group under "members", and the
            // answer object is true.
            var answer = await ((IRequestServiceExecute)db.Prepare()).ExecuteAsync(new RequestQuery(RequestQueryType.PUT).AddPath("user", "members")
                .AddArgument("Id", employee.Id).AddArgument("members", new ObjectFinderPatientGroup { Id = group.Id }));
            Assert.Equal(HttpStatusCode.OK, answer.Code);
            Assert.True(answer.GetAnswerObject<bool>());
            using var session = db.SessionFactory.OpenSession();
            // Raw SQL counts the rows of patient_group_to_employee, which shows that exactly one
            // link row was written.
            Assert.Equal(1L, Convert.ToInt64(session.CreateSQLQuery("SELECT COUNT(*) FROM patient_group_to_employee").UniqueResult()));
        }
    }
}
