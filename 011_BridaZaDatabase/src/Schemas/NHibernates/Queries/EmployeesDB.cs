/*
 * Reads and writes employee records, employee teams and their links to patients and patient groups
 * through a caller-supplied NHibernate ISession. Entities are turned into transfer objects such as
 * EmployeeData and EmployeeTeamData on the way out, and transfer objects are mapped back onto
 * entities with ToEntity on the way in. No method opens or commits a transaction. Some writes call
 * Flush themselves; others only register the change with the session and leave flushing to the
 * caller. The private id lookup is shared by the read, update and certificate methods, and the
 * static membership methods either create or delete join entities or add to a team's collections.
 */
using DalbeBex.Data;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaZa.Database.Schemas.NHibernates.Queries
{
    class EmployeesDB
    {
        /// <summary>
        /// Returns null when no employee has the id, so callers must decide how to treat a missing
        /// row.
        /// </summary>
        private Employee GetEmployeeDBById(ISession session, long id) => session.Query<Employee>()
            .SingleOrDefault(x => x.Id == id);

        /// <summary>
        /// The query is not run here; callers can add filters that run in the database when
        /// enumerated, so the session must still be open at that point.
        /// </summary>
        public IQueryable<Employee> GetEmployees(ISession session)
        {
            return session
            .Query<Employee>();
        }

        public IQueryable<EmployeeTeam> GetEmployeeTeams(ISession session)
        {
            return session
                .Query<EmployeeTeam>();
        }

        public IList<EmployeeProfessionData> GetProfessions(ISession session)
        {
            // Keeps only assignments whose profession kind is Medical or Undefined, whose
            // profession status is Active and whose employee is not hidden.
            var query = session.Query<EmployeeProfession>()
                .Where(x => (x.Profession.Kind == Schemas.Entities.ProfessionKind.Medical || x.Profession.Kind == Schemas.Entities.ProfessionKind.Undefined) && !x.Employee.Hidden && x.Profession.Status == Schemas.Entities.EmployeeProfessionStatus.Active);
            var employeeProfessionsData = new List<EmployeeProfessionData>();
            // Enumerating the query runs it, and each row is then mapped to its own transfer
            // object.
            foreach (var employeeProfession in query)
            {
                var employeeProfessionData = TransferData<EmployeeProfession>.CreateData<EmployeeProfessionData, EmployeeProfession>(employeeProfession);
                employeeProfessionsData.Add(employeeProfessionData);
            }
            return employeeProfessionsData;
        }

        public EmployeeData GetEmployeeById(ISession session, long id)
        {
            var employeeDB = GetEmployeeDBById(session, id);

            // Returns null for an unknown id rather than throwing.
            if (employeeDB != null)
                return EmployeeData.CreateData(employeeDB);

            return null;
        }

        public string CheckEmailIsUsedByOtherEmployee(ISession session, long idPatient, string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return null;

            var employee = session.Query<Employee>().FirstOrDefault(x => x.Email != null && String.Compare(x.Email.Trim().ToLower(), email.Trim().ToLower()) == 0 && x.Id != idPatient);
            if (employee == null)
                return null;

            return employee.FirstName + " " + employee.LastName;
        }

        /// <summary>
        /// Works like the email check, but compares the phone value trimmed and lowercased and
        /// returns the matching employee's name.
        /// </summary>
        public string CheckPhoneIsUsedByOtherEmployee(ISession session, long idPatient, string phone)
        {
            if (string.IsNullOrWhiteSpace(phone))
                return null;

            var employee = session.Query<Employee>().FirstOrDefault(x => x.Phone != null && String.Compare(x.Phone.Trim().ToLower(), phone.Trim().ToLower()) == 0 && x.Id != idPatient);
            if (employee == null)
                return null;

            return employee.FirstName + " " + employee.LastName;
        }

        /// <summary>
        /// Compares UserName trimmed and without regard to case, unlike ExitingName, which needs an
        /// exact match.
        /// </summary>
        public string CheckLoginIsUsedByOtherEmployee(ISession session, long idPatient, string login)
        {
            if (string.IsNullOrWhiteSpace(login))
                return null;

            var employee = session.Query<Employee>().FirstOrDefault(x => x.UserName != null && string.Compare(x.UserName.Trim().ToLower(), login.Trim().ToLower()) == 0 && x.Id != idPatient);
            if (employee == null)
                return null;

            return employee.FirstName + " " + employee.LastName;
        }

        public string CheckCertificateIsUsedByOtherEmployee(ISession session, long idPatient, string certNumber)
        {
            if (string.IsNullOrWhiteSpace(certNumber))
                return null;

            // An employee matches when any one of their certificates has the number, compared
            // trimmed and without case, and the employee's Id is not idPatient.
            var employee = session.Query<Employee>().FirstOrDefault(x => x.Certificates.Any(y => String.Compare(y.CertificateNumber.Trim().ToLower(), certNumber.Trim().ToLower()) == 0 && x.Id != idPatient));
            if (employee == null)
                return null;

            return employee.FirstName + " " + employee.LastName;
        }

        /// <summary>
        /// Both values are compared exactly as stored. The password column is written with a hash
        /// passed in by the update and create methods, so the caller must pass the value in that
        /// same form.
        /// </summary>
        public bool CheckEmployeeIsAuthorize(ISession session, string userName, string password)
        {
            var employee = session.Query<Employee>().FirstOrDefault(x => string.Equals(x.UserName, userName) && string.Equals(x.Password, password));

            return employee != null;
        }

        /// <summary>
        /// Precondition: an employee with this id exists, because the lookup result is used without
        /// a null check.
        /// </summary>
        public EmployeeData UpdateEmployeePasswordData(ISession session, long id, string username, string newPasswordHash)
        {
            var employeeDb = GetEmployeeDBById(session, id);
            employeeDb.Password = (newPasswordHash);
            employeeDb.UserName = username;
            // Sets the next required password change to 30 days from the server's local time.
            employeeDb.DateForPasswordChange = DateTime.Now.AddDays(30);
            session.Update(employeeDb);

            // The result is re-read through the public lookup, so it is built from the entity the
            // session now holds.
            return GetEmployeeById(session, id);
        }

        /// <summary>
        /// dt becomes the certificate's DocumentType and cn its CertificateNumber. Duplicates are
        /// not checked here; CheckCertificateIsUsedByOtherEmployee is the method that searches for
        /// them.
        /// </summary>
        public void AddEmployeeCertificate(ISession session, long id, string dt, string cn)
        {
            var empDB = GetEmployeeDBById(session, id);
            var cert = new EmployeeCertificate()
            {
                CertificateNumber = cn,
                DocumentType = dt,
                Employee = empDB
            };

            session.SaveOrUpdate(cert);
        }

        public EmployeeData UpdateEmployeeData(ISession session, EmployeeData employeeData)
        {
            // The branch and profession dictionaries are loaded first because ToEntity uses them
            // to resolve references from the transfer object.
            var dictionaryBranchList = new DictionariesDB().GetDictionaryBranchAllAccess(session, true).ToList();
            var dictionaryJobTitleMedicalList = new DictionariesDB().GetDictionaryProfession(session, true).ToList();
            var dictionaryJobTitleNoMedicalList = new DictionariesDB().GetDictionaryProfession(session, true).ToList();

            var employeeDB = GetEmployeeDBById(session, employeeData.Id);
            // Unlike CreateEmployeeData, an update of an unknown id throws instead of inserting.
            if (employeeDB == null)
                throw new Exception("Użytkownik nie istnieje w bazie danych.");
            var employeeEntityNew = employeeData.ToEntity(employeeDB, dictionaryBranchList, dictionaryJobTitleMedicalList, dictionaryJobTitleNoMedicalList);
            session.SaveOrUpdate(employeeEntityNew);
            // The flush writes the changes before the entity is read back into a fresh
            // EmployeeData.
            session.Flush();
            return GetEmployeeById(session, employeeData.Id);
        }

        /// <summary>
        /// Works as an upsert: an existing row with the same Id is overwritten, and otherwise a new
        /// Employee is filled from the data.
        /// </summary>
        public EmployeeData CreateEmployeeData(ISession session, EmployeeData employeeData, EmployeeUserPasswordData password)
        {
            var dictionaryBranchList = new DictionariesDB().GetDictionaryBranchAllAccess(session, true).ToList();
            var dictionaryJobTitleMedicalList = new DictionariesDB().GetDictionaryProfession(session, true).ToList();
            var dictionaryJobTitleNoMedicalList = new DictionariesDB().GetDictionaryProfession(session, true).ToList();
            var employeeDB = GetEmployeeDBById(session, employeeData.Id);
            var newEmployee = new Employee();
            if (employeeDB != null)
                newEmployee = employeeDB;
            var employeeEntityNew = employeeData.ToEntity(newEmployee, dictionaryBranchList, dictionaryJobTitleMedicalList, dictionaryJobTitleNoMedicalList);
            // The hash is assigned after ToEntity, so it is the password value that gets saved
            // whatever ToEntity set.
            employeeEntityNew.Password = password.NewPasswordHash;


            session.SaveOrUpdate(employeeEntityNew);
            session.Flush();
            // The result is built from the entity in memory, not by querying the database again.
            return EmployeeData.CreateData(employeeEntityNew);
        }
        /// <summary>
        /// Returns true when some employee has exactly this user name, with no trimming or case
        /// folding.
        /// </summary>
        public bool ExitingName(ISession session, string name)
        {
            var userName = session.Query<Employee>()
            .Any(x => x.UserName == name);

            if (userName)
                return true;
            return false;
        }

        /// <summary>
        /// A null hidden returns every employee; true or false returns only the employees whose
        /// Hidden flag has that value.
        /// </summary>
        public IList<EmployeeData> GetEmployees(ISession session, bool? hidden)
        {
            IQueryable<Employee> query;

            if (hidden == null)
                query = session.Query<Employee>();
            else
                query = session.Query<Employee>().Where(x => x.Hidden == hidden);

            List<EmployeeData> employeeDatas = new List<EmployeeData>();
            foreach (var employee in query)
            {
                employeeDatas.Add(TransferData<Employee>.CreateData<EmployeeData, Employee>(employee));
            }
            return employeeDatas;
        }

        /// <summary>
        /// Always returns a new EmployeeTeamData object; when no team has the id, FillToTransfer is
        /// given null.
        /// </summary>
        public EmployeeTeamData GetEmployeeTeamDBById(ISession session, long id)
        {
            var teamdDB = session.Query<EmployeeTeam>().
                FirstOrDefault(x => x.Id == id);
            EmployeeTeamData data = new EmployeeTeamData();
            data.FillToTransfer(teamdDB);
            return data;

        }

        /// <summary>
        /// Builds a team entity from the transfer object and attaches the patients and patient
        /// groups listed in data.Access. It saves and flushes the team, then copies the stored
        /// state back into the same data object, so the caller sees the database-assigned values
        /// there.
        /// </summary>
        public void UpdateEmployeeTeamData(ISession session, EmployeeTeamData data)
        {
            try
            {
                // A fresh entity is the starting point for every call; SaveOrUpdate then inserts
                // or updates it according to the identifier that ToEntity leaves on it.
                EmployeeTeam teamDB = new EmployeeTeam();
                var branch = new DictionariesDB().GetDictionaryEmployeeTeam(session, false);
                var room = new DictionariesDB().GetDictionaryAllRooms(session, false);

                teamDB = data.ToEntity(teamDB, branch, room);

                if (data.Access != null)
                {
                    // Only patient and patient-group finders are handled; any other finder type is
                    // passed over. Ids with no matching row are skipped silently.
                    foreach (var itm in data.Access)
                    {

                        if (itm is ObjectFinderPatient)
                        {
                            var pat = (ObjectFinderPatient)itm;
                            var patDB = session.Query<Patient>().FirstOrDefault(x => x.Id == pat.Id);
                            if (patDB != null)
                            {
                                // A newly built entity may have null collections, so each one is
                                // created on first use.
                                if (teamDB.Patients == null)
                                    teamDB.Patients = new HashSet<Patient>();
                                teamDB.Patients.Add(patDB);
                            }

                        }
                        else if (itm is ObjectFinderPatientGroup)
                        {
                            var group = (ObjectFinderPatientGroup)itm;
                            var groupDB = session.Query<PatientGroup>().FirstOrDefault(x => x.Id == group.Id);
                            if (groupDB != null)
                            {
                                if (teamDB.PatientGroups == null)
                                    teamDB.PatientGroups = new HashSet<PatientGroup>();
                                teamDB.PatientGroups.Add(groupDB);
                            }
                        }

                    }
                }

                // The "ZP" document identifier is assigned before the save, so it is stored
                // together with the team.
                Entities.DbBasicFunction.SetDocumentIdentifier(session, "ZP", teamDB);

                session.SaveOrUpdate(teamDB);
                session.Flush();
                // After the flush, the entity holds its database-assigned values, which are then
                // copied back into data.
                data.FillToTransfer(teamDB);

            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Collects the date ranges already used by teams in the given dictionary branch. For
        /// example, branchId 5 with idGroup 12 returns the ranges of every team in branch 5 except
        /// team 12, so a team being edited is not compared with itself. A null idGroup includes
        /// every team.
        /// </summary>
        public List<DateTimeRange> GetEmployeeTeamUsedRangeDateByBranchId(ISession session, long branchId, long? idGroup)
        {
            var range = new List<DateTimeRange>();
            var employs = session.Query<EmployeeTeam>().Where(x => (idGroup == null || x.Id != idGroup) && x.DictionaryEmployeeTeam != null && x.DictionaryEmployeeTeam.Id == branchId).ToList();
            foreach (var item in employs)
            {
                // Each team's DateFrom and DateTo become one DateTimeRange entry.
                DateTimeRange dataRange = new DateTimeRange(item.DateFrom, item.DateTo);

                range.Add(dataRange);
            }

            return range;
        }

        /// <summary>
        /// Flattens an employee's patients, then patient groups, then teams into one list of finder
        /// elements. The list is empty when the employee is missing or has no links.
        /// </summary>
        public static List<IObjectFinderElement> GetMembersForEmployee(ISession session, int id)
        {
            var list = new List<IObjectFinderElement>();
            var employee = session.Query<Employee>().FirstOrDefault(x => x.Id == id);
            if (employee != null)
            {
                if (employee.Patients != null)
                    foreach (var item in employee.Patients)
                        list.Add(new ObjectFinderPatient(item));
                if (employee.PatientGroups != null)
                    foreach (var item in employee.PatientGroups)
                        list.Add(new ObjectFinderPatientGroup(item));
                if (employee.EmployeeTeams != null)
                    foreach (var item in employee.EmployeeTeams)
                        list.Add(new ObjectFinderEmployeeTeam(item));
            }
            return list;
        }

        /// <summary>
        /// Removes a link by deleting a newly built join object that holds the employee and the
        /// linked item. It returns false only when the employee is missing and true otherwise, even
        /// if nothing was linked. An unsupported finder type throws. The delete is not flushed
        /// here.
        /// </summary>
        public static bool RemoveMemberForEmployee(ISession session, int id, IObjectFinderElement finder)
        {
            var employee = session.Get<Employee>(id);
            if (employee == null)
                return false;

            if (finder is ObjectFinderPatient)
            {
                var item = employee.Patients.FirstOrDefault(x => x.Id == finder.Id);
                if (item != null)
                    session.Delete(new PatientToEmployee() { Employee = employee, Patient = item });
            }
            else if (finder is ObjectFinderPatientGroup)
            {
                var group = employee.PatientGroups.FirstOrDefault(x => x.Id == finder.Id);
                if (group != null)
                    session.Delete(new PatientGroupToEmployee() { Employee = employee, PatientGroup = group });
            }
            else if (finder is ObjectFinderEmployeeTeam)
            {
                var team = employee.EmployeeTeams.FirstOrDefault(x => x.Id == finder.Id);
                if (team != null)
                    session.Delete(new EmployeeTeamToEmployee() { Employee = employee, EmployeeTeam = team });
            }
            else
                throw new Exception("Nie obsługiwane usuwanie!");

            return true;
        }

        /// <summary>
        /// Adds a link only when the target is not yet linked and exists in the database; the link
        /// is stored as a join entity. If the item is already linked, the later branches fail their
        /// type test and nothing happens. The method returns true in every case, including an
        /// unknown employee id.
        /// </summary>
        public static bool AddMemberForEmployee(ISession session, int id, IObjectFinderElement finder)
        {
            var employee = session.Get<Employee>(id);

            if (employee != null)
            {
                if (finder is ObjectFinderPatient && !employee.Patients.Any(x => x.Id == finder.Id))
                {
                    var item = session.Query<Patient>().FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                    {
                        var _rel = new PatientToEmployee() { Employee = employee, Patient = item };
                        session.SaveOrUpdate(_rel);
                    }
                }
                else if (finder is ObjectFinderPatientGroup && !employee.PatientGroups.Any(x => x.Id == finder.Id))
                {
                    var group = session.Query<PatientGroup>().FirstOrDefault(x => x.Id == finder.Id);
                    if (group != null)
                    {
                        var _rel = new PatientGroupToEmployee() { Employee = employee, PatientGroup = group };
                        session.SaveOrUpdate(_rel);
                    }
                }
                else if (finder is ObjectFinderEmployeeTeam && !employee.EmployeeTeams.Any(x => x.Id == finder.Id))
                {
                    var team = session.Query<EmployeeTeam>().FirstOrDefault(x => x.Id == finder.Id);
                    if (team != null)
                    {
                        var _rel = new EmployeeTeamToEmployee() { Employee = employee, EmployeeTeam = team };
                        session.SaveOrUpdate(_rel);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gives the same flattening as for an employee, but for a team: patients, then patient
        /// groups, then employees.
        /// </summary>
        public static List<IObjectFinderElement> GetMembersForEmployeeTeam(ISession session, int id)
        {
            var list = new List<IObjectFinderElement>();
            var team = session.Query<EmployeeTeam>().FirstOrDefault(x => x.Id == id);
            if (team != null)
            {
                if (team.Patients != null)
                    foreach (var item in team.Patients)
                        list.Add(new ObjectFinderPatient(item));
                if (team.PatientGroups != null)
                    foreach (var item in team.PatientGroups)
                        list.Add(new ObjectFinderPatientGroup(item));
                if (team.Employees != null)
                    foreach (var item in team.Employees)
                        list.Add(new ObjectFinderEmployee(item));
            }
            return list;
        }

        /// <summary>
        /// Mirrors the employee removal: it deletes team join objects, returns false only for a
        /// missing team and throws for unsupported finder types.
        /// </summary>
        public static bool RemoveMemberForEmployeeTeam(ISession session, int id, IObjectFinderElement finder)
        {
            var team = session.Get<EmployeeTeam>(id);
            if (team == null)
                return false;

            if (finder is ObjectFinderPatient)
            {
                var item = team.Patients.FirstOrDefault(x => x.Id == finder.Id);
                if (item != null)
                    session.Delete(new EmployeeTeamToPatient() { EmployeeTeam = team, Patient = item });
            }
            else if (finder is ObjectFinderPatientGroup)
            {
                var group = team.PatientGroups.FirstOrDefault(x => x.Id == finder.Id);
                if (group != null)
                    session.Delete(new EmployeeTeamToPatientGroup() { EmployeeTeam = team, PatientGroup = group });
            }
            else if (finder is ObjectFinderEmployee)
            {
                var emp = team.Employees.FirstOrDefault(x => x.Id == finder.Id);
                if (emp != null)
                    session.Delete(new EmployeeTeamToEmployee() { Employee = emp, EmployeeTeam = team });
            }
            else
                throw new Exception("Nie obsługiwane usuwanie!");

            return true;
        }

        /// <summary>
        /// Unlike the employee version, this adds straight to the team's collections and saves the
        /// team rather than creating join entities. It expects those collections to be non-null and
        /// returns true even when the team is missing.
        /// </summary>
        public static bool AddMemberForEmployeeTeam(ISession session, int id, IObjectFinderElement finder)
        {
            var team = session.Get<EmployeeTeam>(id);

            if (team != null)
            {
                if (finder is ObjectFinderPatient && !team.Patients.Any(x => x.Id == finder.Id))
                {
                    var item = session.Query<Patient>().FirstOrDefault(x => x.Id == finder.Id);
                    if (item != null)
                    {
                        team.Patients.Add(item);
                        session.SaveOrUpdate(team);
                    }
                }
                else if (finder is ObjectFinderPatientGroup && !team.PatientGroups.Any(x => x.Id == finder.Id))
                {
                    var group = session.Query<PatientGroup>().FirstOrDefault(x => x.Id == finder.Id);
                    if (group != null)
                    {
                        team.PatientGroups.Add(group);
                        session.SaveOrUpdate(team);
                    }
                }
                else if (finder is ObjectFinderEmployee && !team.Employees.Any(x => x.Id == finder.Id))
                {
                    var group = session.Query<Employee>().FirstOrDefault(x => x.Id == finder.Id);
                    if (group != null)
                    {
                        team.Employees.Add(group);
                        session.SaveOrUpdate(team);
                    }
                }
            }

            return true;
        }
    }
}
