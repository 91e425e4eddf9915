/*
 * Reads and changes patients and patient groups through an NHibernate ISession that the caller
 * passes to every method. Read methods load Patient or PatientGroup entities and turn them into
 * transfer objects (PatientData, PatientGroupData) or into finder elements for employees, teams
 * and patients. Membership methods add or remove links either by saving or deleting link entities
 * or by changing the entity's own collections. HasPatientByNameOrPesel and UndeletePatient share
 * one name/PESEL lookup, and the first also checks the user's links and role privileges. Update
 * methods map transfer data onto a loaded or new entity, save and flush, then copy the stored
 * state back into the transfer object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Contacts;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Repositories.Enums;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using DalbeBex.Data;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Stuff.Providers.Users;

namespace BridaZa.Database.Schemas.NHibernates.Queries
{
    /// <summary>
    /// Holds no fields; every method works only through the session it is given and never begins or
    /// commits a transaction itself.
    /// </summary>
    internal class PatientDB
    {
        /// <summary>
        /// Returns null when no patient has the id; GetPatientById and UpdatePatientData both rely
        /// on that null to tell a missing patient from a found one.
        /// </summary>
        private Patient GetPatientDBById(ISession session, long id)
        {
            return session.Query<Patient>()
                .FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Returns one page of patients as PatientData, leaving out any id in usedIds, together
        /// with the page start and the counted total of rows.
        /// </summary>
        public CollectionResolve<PatientData> GetListOfPatients(ISession session, int start, int count,
            string filter, IEnumerable<long> usedIds)
        {
            var splitFilter = filter?.Split(' ');
            var queryPat = session.QueryOver<Patient>();

            // The NOT IN restriction on Id is only added when usedIds is given, so a null list
            // pages over every patient.
            if (usedIds != null)
                queryPat = queryPat.And(Restrictions.Not(Restrictions.In(nameof(Patient.Id), usedIds.ToArray())));

            // start is used as 1-based: start 21 with count 20 skips 20 rows and takes rows 21 to
            // 40.
            queryPat = (IQueryOver<Patient, Patient>)queryPat.Skip(start - 1).Take(count);

            var collection = new List<PatientData>();
            foreach (var entity in queryPat.List())
            {
                var data = new PatientData();
                data.FillToTransfer(entity);
                collection.Add(data);
            }
            // When start points past the counted rows, the method calls itself again with a start
            // that ends on the last row. Example: 45 rows counted, count 20, start 60 gives start
            // = max(0, 45 - 20 + 1) = 26, so rows 26 to 45 are returned. A start of 0 is never
            // adjusted here.
            if (start > 0 && start > queryPat.RowCount())
            {
                start = Math.Max(0, queryPat.RowCount() - count + 1);
                return GetListOfPatients(session, start, count, filter, usedIds);
            }
            // The returned start is the adjusted one after a retry, so the caller can see which
            // page was actually served.
            return new CollectionResolve<PatientData>(collection,
                start, queryPat.RowCount());
        }

        /// <summary>
        ///     Pobiera listę członków dla danego pacjenta.
        /// </summary>
        /// <param name="session">Sesja z bazy danych.</param>
        /// <param name="id">Id pacjeta.</param>
        /// <returns></returns>
        public List<IObjectFinderElement> GetMembersForPatient(ISession session, int id)
        {
            // Lists employees first, then employee teams; a missing patient or a null collection
            // simply gives fewer or no entries.
            var members = new List<IObjectFinderElement>();
            var entity = session.Query<Patient>().FirstOrDefault(x => x.Id == id);
            if (entity == null)
                return members;
            if (entity.Employees != null)
                foreach (var employee in entity.Employees)
                    members.Add(new ObjectFinderEmployee(employee));

            if (entity.EmployeeTeams != null)
                foreach (var team in entity.EmployeeTeams)
                    members.Add(new ObjectFinderEmployeeTeam(team));

            return members;
        }

        /// <summary>
        ///     Usunięcie danego członka dla pacjenta.
        /// </summary>
        /// <param name="session">Sesja z bazy danych.</param>
        /// <param name="id">Id pacjenta.</param>
        /// <param name="finder">Info z tabeli wyszukiwania.</param>
        /// <returns></returns>
        public bool RemoveMemberForPatient(ISession session, int id, IObjectFinderElement finder)
        {
            // Get loads by primary key and yields null when no row exists, which is the only case
            // that returns false.
            var entity = session.Get<Patient>(id);
            if (entity == null)
                return false;
            // Chooses the link type from the finder's concrete type. An id that is not in the
            // matching collection, or a finder of another type, changes nothing.
            switch (finder)
            {
                case ObjectFinderEmployee _:
                {
                    var item = entity.Employees.FirstOrDefault(x => x.Id == finder.Id);
                    if (item == null)
                        break;
                    // The link row is removed through a new PatientToEmployee carrying both ends,
                    // not through a loaded link object.
                    session.Delete(new PatientToEmployee { Patient = entity, Employee = item });
                    break;
                }
                case ObjectFinderEmployeeTeam _:
                {
                    var item = entity.EmployeeTeams.FirstOrDefault(x => x.Id == finder.Id);
                    if (item == null)
                        break;
                    session.Delete(new EmployeeTeamToPatient { Patient = entity, EmployeeTeam = item });
                    break;
                }
                case ObjectFinderPatientGroup _:
                {
                    var item = entity.PatientGroups.FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                        session.Delete(new PatientGroupToPatient { Patient = entity, PatientGroup = item });

                    break;
                }
            }
            // True whenever the patient exists, whether or not a link was actually removed.
            return true;
        }

        /// <summary>
        ///     Dodanie membera dla pacjenta.
        /// </summary>
        /// <param name="session">Sesja z bazy danych.</param>
        /// <param name="id">Id pacjenta wpisie.</param>
        /// <param name="finder">Element poszukiwany.</param>
        /// <returns>Sukces czy nie.</returns>
        public bool AddMemberForPatient(ISession session, int id, IObjectFinderElement finder)
        {
            // Adds one link of the finder's type unless the patient already has a member with that
            // id. All is true on an empty collection, so the first member is always accepted. The
            // method returns true even when the patient or the target is not found.
            var entity = session.Query<Patient>().FirstOrDefault(x => x.Id == id);
            if (entity != null)
            {
                if (finder is ObjectFinderEmployee && entity.Employees.All(x => x.Id != finder.Id))
                {
                    // The target is loaded again by id so that only an existing employee is
                    // linked.
                    var item = session.Query<Employee>().FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                    {
                        var newEntity = new PatientToEmployee { Patient = entity, Employee = item };
                        session.SaveOrUpdate(newEntity);
                    }
                }
                if (finder is ObjectFinderEmployeeTeam && entity.EmployeeTeams.All(x => x.Id != finder.Id))
                {
                    var item = session.Query<EmployeeTeam>().FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                    {
                        // Teams, and groups below, are linked by changing the patient's collection
                        // and saving the patient, while employees are linked by saving a
                        // PatientToEmployee entity.
                        entity.EmployeeTeams.Add(item);
                        session.SaveOrUpdate(entity);
                    }
                }
                if (finder is ObjectFinderPatientGroup && entity.PatientGroups.All(x => x.Id != finder.Id))
                {
                    var item = session.Query<PatientGroup>().FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                    {
                        entity.PatientGroups.Add(item);
                        session.SaveOrUpdate(entity);
                    }
                }
            }
            return true;
        }

        /// <summary>
        ///     Pobiera listę członków dla danej grupy jako formie węzłów.
        /// </summary>
        /// <param name="session">Sesja z bazy danych.</param>
        /// <param name="id">Id grupy.</param>
        /// <returns></returns>
        public List<IObjectFinderElement> GetMembersForPatientGroup(ISession session, int id)
        {
            // Lists patients, then employees, then employee teams; specialists are not part of
            // this list.
            var members = new List<IObjectFinderElement>();
            var entity = session.Query<PatientGroup>().FirstOrDefault(x => x.Id == id);
            if (entity == null)
                return members;
            if (entity.Patients != null)
                foreach (var pat in entity.Patients)
                    members.Add(new ObjectFinderPatient(pat));
            if (entity.Employees != null)
                foreach (var employee in entity.Employees)
                    members.Add(new ObjectFinderEmployee(employee));

            if (entity.EmployeeTeams != null)
                foreach (var team in entity.EmployeeTeams)
                    members.Add(new ObjectFinderEmployeeTeam(team));

            return members;
        }

        /// <summary>
        ///     Usunięcie danego członka dla zespołu.
        /// </summary>
        /// <param name="session">Sesja z bazy danych.</param>
        /// <param name="id">Id zespołu.</param>
        /// <param name="finder">Info z tabeli wyszukiwania.</param>
        /// <returns></returns>
        public bool RemoveMemberForPatientGroup(ISession session, int id, IObjectFinderElement finder)
        {
            // Handles employee, team and patient finders; for any other finder type, or an id not
            // in the group, the group is left unchanged and true is still returned.
            var entity = session.Get<PatientGroup>(id);
            if (entity == null)
                return false;
            switch (finder)
            {
                case ObjectFinderEmployee _:
                {
                    var item = entity.Employees.FirstOrDefault(x => x.Id == finder.Id);
                    if (item == null)
                        break;
                    // As in RemoveMemberForPatient, the link is deleted through a new link object
                    // that names both ends.
                    session.Delete(new PatientGroupToEmployee { PatientGroup = entity, Employee = item });
                    break;
                }
                case ObjectFinderEmployeeTeam _:
                {
                    var item = entity.EmployeeTeams.FirstOrDefault(x => x.Id == finder.Id);
                    if (item == null)
                        break;
                    session.Delete(new EmployeeTeamToPatientGroup { PatientGroup = entity, EmployeeTeam = item });
                    break;
                }
                case ObjectFinderPatient _:
                    {
                        var item = entity.Patients.FirstOrDefault(x => x.Id == finder.Id);
                        if (item != null)
                            session.Delete(new PatientGroupToPatient { PatientGroup = entity, Patient = item });

                        break;
                    }
            }
            return true;
        }

        /// <summary>
        ///     Dodanie membera dla grupy.
        /// </summary>
        /// <param name="session">Sesja z bazy danych.</param>
        /// <param name="id">Id grupy wpisie.</param>
        /// <param name="finder">Element poszukiwany.</param>
        /// <returns>Sukces czy nie.</returns>
        public bool AddMemberForPatientGroup(ISession session, int id, IObjectFinderElement finder)
        {
            // Patients, employees and teams are linked by saving a new link entity, and
            // specialists by adding to the group's Specialists collection. A duplicate id, an
            // unknown target or a missing group leaves things unchanged, and the result is always
            // true.
            var entity = session.Query<PatientGroup>().FirstOrDefault(x => x.Id == id);
            if (entity != null)
            {
                if (finder is ObjectFinderPatient && entity.Patients.All(x => x.Id != finder.Id))
                {
                    var item = session.Query<Patient>().FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                    {
                        var newEntity = new PatientGroupToPatient { Patient = item, PatientGroup = entity };
                        session.SaveOrUpdate(newEntity);
                    }
                }
                if (finder is ObjectFinderEmployee && entity.Employees.All(x => x.Id != finder.Id))
                {
                    var item = session.Query<Employee>().FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                    {
                        var newEntity = new PatientGroupToEmployee { Employee = item, PatientGroup = entity };
                        session.SaveOrUpdate(newEntity);
                    }
                }
                if (finder is ObjectFinderEmployeeTeam && entity.EmployeeTeams.All(x => x.Id != finder.Id))
                {
                    var item = session.Query<EmployeeTeam>().FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                    {
                        var newEntity = new EmployeeTeamToPatientGroup { EmployeeTeam = item, PatientGroup = entity };
                        session.SaveOrUpdate(newEntity);
                    }
                }
                if (finder is ObjectFinderSpecialist && entity.Specialists.All(x => x.Id != finder.Id))
                {
                    // A specialist finder's id is looked up as a DictionaryJobTitle row.
                    var item = session.Query<DictionaryJobTitle>().FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                    {
                        entity.Specialists.Add(item);
                        session.SaveOrUpdate(entity);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the patient's state and id, or NotExit with -1 when nothing matches. Without a
        /// PESEL, only first and last name are compared. With a PESEL, &amp;&amp; binds tighter
        /// than ||, so the condition is true for any patient with that PESEL whatever the name.
        /// </summary>
        public KeyValuePair<PatientStateInDatabaseEnum, int> HasPatientByNameOrPesel(ISession session, string firstname,
            string lastName, string pesel, long idUser)
        {
            Patient patient = null;

            if (string.IsNullOrWhiteSpace(pesel))
                patient = session.Query<Patient>().FirstOrDefault(x => x.Firstname == firstname 
                                                                       && x.Lastname == lastName);
            else
                patient = session.Query<Patient>().FirstOrDefault(x => x.Firstname == firstname 
                                                                       && x.Lastname == lastName && x.PESEL == pesel || x.PESEL == pesel);
            if (patient == null)
            {
                return new KeyValuePair<PatientStateInDatabaseEnum, int>(PatientStateInDatabaseEnum.NotExit,-1);
            }
            else
            {
                // The user counts as linked when they are one of the patient's employees, belong
                // to a linked team, or are an employee of one of the patient's groups. idUser is
                // compared with Employee.Id.
                var hasAccess = patient.Employees.Any(x => x.Id == idUser)
                    || patient.EmployeeTeams.Any(x=> x.Employees.Any(y=> y.Id == idUser))
                    || patient.PatientGroups.Any(x=> x.Employees.Any(y=> y.Id == idUser));

                // CheckPrivilage throws when idUser matches no employee, so this line needs an
                // existing employee id.
                var hasPri = CheckPrivilage(session, (int)idUser, Functionalities.PATIENT_CAN_EDIT_ALL_PATIENTS);

                // Deleted patient: Deleted is returned for a linked user, or for a user with both
                // the edit-all and the delete privilege; otherwise DeletedWithRestrict. For
                // example, edit-all alone without a link gives DeletedWithRestrict.
                if (patient.IsDeleted)
                {
                    var hasPri2 = CheckPrivilage(session, (int)idUser, Functionalities.PATIENT_CAN_DELETE_PATIENTS);
                    if (hasAccess || (hasPri && hasPri2))
                        return new KeyValuePair<PatientStateInDatabaseEnum, int>(PatientStateInDatabaseEnum.Deleted, patient.Id);
                    else
                        return new KeyValuePair<PatientStateInDatabaseEnum, int>(PatientStateInDatabaseEnum.DeletedWithRestrict, patient.Id);
                }
                else
                {
                    // Patient not deleted: a link or the edit-all privilege alone is enough for
                    // Occurs; otherwise OccursWithRestict.
                    if (hasAccess || hasPri)
                        return
                            new KeyValuePair<PatientStateInDatabaseEnum, int>(PatientStateInDatabaseEnum.Occurs,
                                patient.Id);
                    else
                        return
                            new KeyValuePair<PatientStateInDatabaseEnum, int>(PatientStateInDatabaseEnum.OccursWithRestict,
                                patient.Id);
                }
            }
        }

        /// <summary>
        /// Employee.Role is read as comma-separated role names. Each name is trimmed and compared
        /// with the role names of the principal values stored for the functionality. Example: Role
        /// "A, B" grants the functionality if any of those rows has Role.Name "A" or "B". First
        /// throws when no employee has the id.
        /// </summary>
        private static bool CheckPrivilage(ISession session, int idUser, Functionalities functionality)
        {
            var item = session.Query<Employee>().First(x => x.Id == idUser);
            var func = (int)functionality;
            // All principal values for the functionality are loaded into a list, so the name
            // comparison below runs in memory rather than in SQL.
            var roles = session.Query<EmployeePrincipalValue>().Where(x => x.Functionality == func).ToList();
            return item.Role.Split(',').Any(x => roles.Any(y => y.Role.Name == x.Trim()));
        }

        /// <summary>
        /// Uses the same lookup as HasPatientByNameOrPesel, so it reaches the same patient that
        /// method reported. It clears IsDeleted and returns the id, or -1 when nothing matches.
        /// </summary>
        public long UndeletePatient(ISession session, string firstname, string lastName, string pesel, long idUser)
        {
            Patient patient = null;

            if (string.IsNullOrWhiteSpace(pesel))
                patient = session.Query<Patient>().FirstOrDefault(x => x.Firstname == firstname
                                                                       && x.Lastname == lastName);
            else
                patient = session.Query<Patient>().FirstOrDefault(x => x.Firstname == firstname
                                                                       && x.Lastname == lastName && x.PESEL == pesel || x.PESEL == pesel);
            if (patient == null)
                return -1;
            else
            {
                patient.IsDeleted = false;
                // The change is written when the session is next flushed; this method does not
                // flush.
                session.Update(patient);
                return patient.Id;
            }

        }

        /// <summary>
        /// Returns a deferred query that runs only when enumerated, so the session must still be
        /// open at that time.
        /// </summary>
        public IQueryable<Patient> GetPatients(ISession session)
        {
            return session.Query<Patient>();
        }

        /// <summary>
        /// Also deferred, like GetPatients; callers add their own filters before it runs.
        /// </summary>
        public IQueryable<PatientGroup> GetPatientGroups(ISession session)
        {
            return session.Query<PatientGroup>();
        }

        /// <summary>
        /// Funkcja zwraca obiekt pacjenta.
        /// </summary>
        /// <param name="session">Sesja połączenia.</param>
        /// <param name="id">Id obiektu.</param>
        /// <returns>Dane dla pacjenta.</returns>
        public PatientData GetPatientById(ISession session, long id)
        {
            var serach = GetPatientDBById(session, id);
            // Returns null for an unknown id; otherwise a new PatientData built from the entity.
            return serach != null ? PatientData.CreateData(serach) : null;
        }

        /// <summary>
        /// Maps data onto the stored patient, or onto a new Patient when none has data.Id, then
        /// saves and flushes. It removes contacts left empty and finally refreshes data from the
        /// saved entity.
        /// </summary>
        public void UpdatePatientData(ISession session, PatientData data)
        {
            var dict = new DictionariesDB();
            // Branches and professions are loaded in full as lookup lists for ToEntity to resolve
            // references against.
            var allBranches = dict.GetDictionaryBranchAllAccess(session, true).ToList();
            var allJobTitles = session.Query<EmployeeProfession>().ToList();
            var old = dict.GetAgeGroupById(session, data.Id);
            // Detaches the age group returned for data.Id from the session before the patient is
            // mapped.
            session.Evict(old);

            var serach = GetPatientDBById(session, data.Id);
            if (serach != null)
            {
                // The found patient's current age group is also detached before ToEntity sets the
                // patient's fields.
                session.Evict(serach.AgeGroup);
            }
            else
            {
                serach = new Patient();
            }
            // ToEntity fills either the loaded patient or the new one, and its result is the
            // instance that is saved.
            serach = data.ToEntity(serach, allBranches, allJobTitles);//Stworzenie lub uaktualnienie wpisu do bazy danych.

            //Czyszczenie pustych rekordów.
            var ext = serach?.PatientExtension;

            // Each of the six contacts is checked; an empty one is deleted and its reference is
            // set to null, so the saved extension never points at a deleted contact.
            if (ext != null)
            {
                if (DeleteContantWhenEmpty(session, ext.ContactMother))
                    serach.PatientExtension.ContactMother = null;
                if (DeleteContantWhenEmpty(session, ext.ContactFather))
                    serach.PatientExtension.ContactFather = null;
                if (DeleteContantWhenEmpty(session, ext.ContactOther))
                    serach.PatientExtension.ContactOther = null;
                if (DeleteContantWhenEmpty(session, ext.ContactTutor))
                    serach.PatientExtension.ContactTutor = null;
                if (DeleteContantWhenEmpty(session, ext.Establishment))
                    serach.PatientExtension.Establishment = null;
                if (DeleteContantWhenEmpty(session, ext.PernamentAddress))
                    serach.PatientExtension.PernamentAddress = null;
            }

            // The flush writes the patient together with any contact deletes before FillToTransfer
            // copies the entity's state back into data.
            session.SaveOrUpdate(serach);
            session.Flush();

            data.FillToTransfer(serach);
        }

        /// <summary>
        /// Returns true when the contact is null or when every listed field is null or whitespace.
        /// An empty contact whose Id is 0 or more is evicted and then deleted; an empty contact
        /// with a negative Id is only reported as empty.
        /// </summary>
        private bool DeleteContantWhenEmpty(ISession session, Contact c)
        {
            if (c == null) return true;

            if (string.IsNullOrWhiteSpace(c.FieldOne) && string.IsNullOrWhiteSpace(c.FieldTwo) &&
                string.IsNullOrWhiteSpace(c.Country) && string.IsNullOrWhiteSpace(c.Province) &&
                string.IsNullOrWhiteSpace(c.County) && string.IsNullOrWhiteSpace(c.Parish) &&
                string.IsNullOrWhiteSpace(c.Address) && string.IsNullOrWhiteSpace(c.HomeNumber) &&
                string.IsNullOrWhiteSpace(c.City) && string.IsNullOrWhiteSpace(c.Email) &&
                string.IsNullOrWhiteSpace(c.Address) && string.IsNullOrWhiteSpace(c.ZipCode) &&
                string.IsNullOrWhiteSpace(c.PESEL) && string.IsNullOrWhiteSpace(c.Phone))
            {
                if (c.Id >= 0)
                {
                    session.Evict(c);
                    session.Delete(c);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Funkcja zwraca obiekt grupy.
        /// </summary>
        /// <param name="session">Sesja połączenia.</param>
        /// <param name="id">Id obiektu.</param>
        /// <returns>Dane dla grupy.</returns>
        public PatientGroup GetGroupPatientDBById(ISession session, long id)
        {
            // Returns null when no group has the id.
            return session.Query<PatientGroup>()
                .FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Funkcja aktualizuje/tworzy obiekt w bazie danych.
        /// </summary>
        /// <param name="session">Sesja połączenia.</param>
        /// <param name="data">Dane do stworzenia lub aktualizacji.</param>
        public void UpdateGroupPatientData(ISession session, PatientGroupData data)
        {
            // A negative data.Id starts from a new PatientGroup; any other id loads the stored
            // group first.
            var entity = new PatientGroup();
            if (data.Id >= 0)
                entity = GetGroupPatientDBById(session, data.Id);

            // Branches and rooms are loaded as lookup lists for ToEntity, both with the flag set
            // to false.
            var dictBranches = new DictionariesDB().GetDictionaryBranchAllAccess(session, false);
            var dictRooms = new DictionariesDB().GetDictionaryAllRooms(session, false);
            entity = data.ToEntity(entity, dictBranches, dictRooms);

            // Each access entry that resolves to an existing employee, job title or team is added
            // to the matching set, which is created when null. Entries are only added here;
            // nothing already in the sets is removed.
            if (data.Access != null)
            {
                foreach (var access in data.Access)
                {
                    if (access is ObjectFinderEmployee ofe)
                    {
                        var employee = session.Query<Employee>().FirstOrDefault(x => x.Id == ofe.Id);
                        if (employee != null)
                        {
                            entity.Employees ??= new HashSet<Employee>();
                            entity.Employees.Add(employee);
                        }
                    }
                    if (access is ObjectFinderSpecialist ofs)
                    {
                        var specialist = session.Query<DictionaryJobTitle>().FirstOrDefault(x => x.Id == ofs.Id);
                        if (specialist != null)
                        {
                            entity.Specialists ??= new HashSet<DictionaryJobTitle>();
                            entity.Specialists.Add(specialist);
                        }

                    }
                    if (access is ObjectFinderEmployeeTeam ofet)
                    {
                        var employeeTeam = session.Query<EmployeeTeam>().FirstOrDefault(x => x.Id == ofet.Id);
                        if (employeeTeam != null)
                        {
                            entity.EmployeeTeams ??= new HashSet<EmployeeTeam>();
                            entity.EmployeeTeams.Add(employeeTeam);
                        }
                    }
                }
            }

            // Passes the prefix "GP" and the group to DbBasicFunction.SetDocumentIdentifier before
            // the group is saved.
            DbBasicFunction.SetDocumentIdentifier(session, "GP", entity);

            // The flush writes the group before FillToTransfer copies it back into data.
            session.SaveOrUpdate(entity);
            session.Flush();

            data.FillToTransfer(entity);
        }

        /// <summary>
        /// Collects the DateFrom/DateTo ranges of every group in the branch, leaving out idGroup
        /// when it is given. Example: idGroup 5 skips group 5, while a null idGroup includes all
        /// groups; groups without a branch never match.
        /// </summary>
        public List<DateTimeRange> GetGroupPatientUsedRangeDateByBranchId(ISession session, long branchId, long? idGroup)
        {
            var list = new List<DateTimeRange>();
            foreach (var p in session.Query<PatientGroup>().Where(x=> (idGroup == null || x.Id != idGroup) && x.Branch != null && x.Branch.Id == branchId).ToList())
            {
                var r = new DateTimeRange(p.DateFrom, p.DateTo);
                list.Add(r);
            }
            return list;
        }
    }
}
