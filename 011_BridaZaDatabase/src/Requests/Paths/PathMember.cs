/*
 * Serves a member-relation request: the first path element picks either a candidate listing
 * ("list") or an operation on the link between two elements, chosen by the request type. The
 * constructor opens one session and transaction, runs the chosen branch and writes the result or
 * an error through the answer object it was given. GetObjects gathers employees, employee teams,
 * specialists, patients and patient groups and drops ones already linked to a parent via
 * HasElementInCollection. It then sorts and pages them. Add and delete first reorder the pair with
 * SortObjectFinderElement so the owning side is passed to the database helpers.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using FluentNHibernate.Conventions;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.NHibernates.Queries;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Entities;

namespace BridaZa.Database.Requests.Paths
{
    /// <summary>
    /// All work happens in the constructor: creating an instance handles the request and leaves its
    /// answer on the object passed in.
    /// </summary>
    public class PathMember
    {
        private RequestQueryAndTransferAnswer _rfd;
        private IRequestQuery _rq;
        public PathMember(RequestQueryAndTransferAnswer rfd)
        {
            this._rfd = rfd;
            this._rq = rfd.RequestQuery;
            // The first path element is consumed here, so the request query's path is shorter
            // afterwards; any value other than exactly "list", null included, goes to Members.
            string path = this._rq.GetAndRemoveFirstElementPath();
            using (ISession session = rfd.SessionFactory.OpenSession())
            using (session.BeginTransaction())
            {
                // With FlushMode.Commit, changes made by the add and remove helpers reach the
                // database only when the transaction commits in the finally block, so a rollback
                // in catch discards them all.
                session.FlushMode = FlushMode.Commit;
                try
                {
                    if (path == "list")
                    {
                        this.GetObjects(session);
                    }
                    else
                    {
                        this.Members(session);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from a branch, including the bare ones thrown for unsupported
                    // element types, rolls back and becomes a 500 answer carrying the exception
                    // message.
                    session.GetCurrentTransaction()?.Rollback();
                    this._rfd.AddAnswer(HttpStatusCode.InternalServerError, ex.Message);
                }
                finally
                {
                    // After a rollback the transaction is no longer active, so this commit runs
                    // only on the success path; a GET request commits a session with nothing to
                    // flush.
                    if (session.GetCurrentTransaction()?.IsActive == true)
                        session.GetCurrentTransaction().Commit();
                }
            }
        }
        /// <summary>
        /// Reports whether the candidate entity is already linked to the parent element, by looking
        /// for the parent's Id in the candidate's collection of the parent's kind; for example, an
        /// ObjectFinderEmployee parent with Id 7 and a Patient candidate returns true when
        /// patient.Employees holds an employee with Id 7.
        /// </summary>
        private bool HasElementInCollection(IObjectFinderElement main, IEntityId entityId)
        {
            if (main is ObjectFinderEmployee ofe)
            {
                if (entityId is Patient patient) return patient.Employees.Any(x => x.Id == ofe.Id);
                if (entityId is PatientGroup patientGroup) return patientGroup.Employees.Any(x => x.Id == ofe.Id);
                if (entityId is EmployeeTeam employeeTeam) return employeeTeam.Employees.Any(x => x.Id == ofe.Id);
            }
            else if (main is ObjectFinderEmployeeTeam ofet)
            {
                if (entityId is Patient patient) return patient.EmployeeTeams.Any(x => x.Id == ofet.Id);
                if (entityId is PatientGroup patientGroup) return patientGroup.EmployeeTeams.Any(x => x.Id == ofet.Id);
                if (entityId is Employee employee) return employee.EmployeeTeams.Any(x => x.Id == ofet.Id);
            }
            else if (main is ObjectFinderPatient ofp)
            {
                if (entityId is PatientGroup patientGroup) return patientGroup.Patients.Any(x => x.Id == ofp.Id);
                if (entityId is Employee employee) return employee.Patients.Any(x => x.Id == ofp.Id);
                if (entityId is EmployeeTeam employeeTeam) return employeeTeam.Patients.Any(x => x.Id == ofp.Id);
            }
            else if (main is ObjectFinderPatientGroup ofpg)
            {
                if (entityId is Patient patient) return patient.PatientGroups.Any(x => x.Id == ofpg.Id);
                if (entityId is Employee employee) return employee.PatientGroups.Any(x => x.Id == ofpg.Id);
                if (entityId is EmployeeTeam employeeTeam) return employeeTeam.PatientGroups.Any(x => x.Id == ofpg.Id);
            }

            // Any pair not listed above, such as a candidate of the parent's own kind, reaches
            // this throw and the request ends with a 500 answer.
            throw new Exception($"Nie obsługiwane sprawdzenie {entityId.GetType().Name} dla obiektu {main.GetType().Name}.");
        }
        /// <summary>
        /// Runs only for GET; other request types leave no answer here. Each requested kind adds
        /// its filtered entities to one list, and only after all kinds are gathered is the list
        /// sorted by Name and paged.
        /// </summary>
        private void GetObjects(ISession session)
        {
            if (this._rq.RequestType == RequestQueryType.GET)
            {
                // Each type name must start with the ObjectFinder prefix, which is cut off before
                // matching: "ObjectFinderEmployeeTeam" becomes "EmployeeTeam" and then matches
                // "employeeteam" below. A name shorter than the prefix makes Substring throw; an
                // unknown name adds nothing.
                IEnumerable<string> types = this._rq.GetArgument<IEnumerable<string>>("types").Select(x => x.Substring("ObjectFinder".Length, x.Length - "ObjectFinder".Length));
                IEnumerable<IObjectFinderElement> usedIds = this._rq.GetArgument<IEnumerable<IObjectFinderElement>>("usedIds");
                int start = this._rq.GetArgument<int>("start");
                int count = this._rq.GetArgument<int>("count");
                string filterText = this._rq.GetArgument<string>("filter");
                IObjectFinderElement parent = this._rq.GetArgument<IObjectFinderElement>("parent");

                List<IObjectFinderElement> list = new List<IObjectFinderElement>();
                // A missing usedIds argument is treated as an empty list so the exclusion checks
                // below need no null test.
                if (usedIds == null) usedIds = new List<IObjectFinderElement>();
                string[] filter = null;
                // The filter is lower-cased and split on spaces and apostrophes, and a candidate
                // passes when any single token is contained in one of its fields: "anna kowal"
                // keeps both an Anna and a Kowalski.
                if (filterText != null) filter = filterText.ToLower().Split(' ', '\'');

                foreach (string type in types)
                {
                    switch (type.ToLower())
                    {
                        case "employee":
                            EmployeesDB edb = new EmployeesDB();
                            list.AddRange(edb.GetEmployees(session).ToList().Where(x =>
                                {
                                    if (x.Hidden) return false;
                                    // usedIds excludes an employee only when an entry is exactly
                                    // an ObjectFinderEmployee with the same Id, so an equal Id of
                                    // another kind does not exclude it.
                                    if (!usedIds.IsEmpty() && usedIds.Any(v => v.GetType() == typeof(ObjectFinderEmployee) && v.Id == x.Id)) return false;
                                    // Candidates already linked to the parent are left out so the
                                    // list offers only new members.
                                    if (this.HasElementInCollection(parent, x)) return false;
                                    return filter == null || filter.Any(y => 
                                        (x.FirstName?.ToLower()?.Contains(y) ?? false) ||
                                        (x.LastName?.ToLower()?.Contains(y) ?? false) ||
                                        (x.UserName?.ToLower()?.Contains(y) ?? false));
                                })
                                .Select<Schemas.Entities.Employees.Employee, IObjectFinderElement>(x => new ObjectFinderEmployee(x)));
                            break;
                        case "employeeteam":
                            EmployeesDB em = new EmployeesDB();
                            list.AddRange(em.GetEmployeeTeams(session).ToList().Where(x =>
                                {
                                    // Only teams with Status 1 are offered, and the filter is
                                    // matched against the name reached through
                                    // DictionaryEmployeeTeam.
                                    if (x.Status == 1 &&
                                        (usedIds.IsEmpty() || !usedIds.Any(v => v.GetType() == typeof(ObjectFinderEmployeeTeam) && v.Id == x.Id)) &&
                                        !this.HasElementInCollection(parent, x))
                                    {
                                        return filter == null || filter.Any(y => x.DictionaryEmployeeTeam.Name?.ToLower()?.Contains(y) ?? false);
                                    }
                                    return false;
                                })
                                .Select<Schemas.Entities.Employees.EmployeeTeam, IObjectFinderElement>(x => new ObjectFinderEmployeeTeam(x)));
                            break;
                        case "specialist":
                            DictionariesDB dict = new DictionariesDB();

                            list.AddRange(dict.GetDictionaryProfessions(session).ToList()
                                .Where<DictionaryJobTitle>(x =>
                                {
                                    // Specialists come from job titles with Status 1 and Kind 0,
                                    // filtered on Name and usedIds; no parent check is made for
                                    // this kind.
                                    if (x.Status != 1 || x.Kind != 0) 
                                        return false;

                                    if (filter != null && !filter.Any(y => x.Name.ToLower().Contains(y)))
                                        return false;

                                    return usedIds.IsEmpty() ||
                                           !usedIds.Any(v => v.GetType() == typeof(ObjectFinderSpecialist) && v.Id == x.Id);
                                })
                                .Select<DictionaryJobTitle, IObjectFinderElement>(x => new ObjectFinderSpecialist(x)));
                            break;
                        case "patient":
                            PatientDB pdb = new PatientDB();
                            list.AddRange(pdb.GetPatients(session).ToList().Where(x =>
                                {
                                    // Patients are offered only with Status 0, unlike teams, job
                                    // titles and groups, which require Status 1; the filter also
                                    // matches PESEL.
                                    if (x.Status != 0) return false;
                                    if (this.HasElementInCollection(parent, x)) return false;
                                    return filter == null || filter.Any(y =>
                                        (x.Firstname?.ToLower()?.Contains(y) ?? false) ||
                                        (x.Lastname?.ToLower()?.Contains(y) ?? false) ||
                                        (x.PESEL?.ToLower()?.Contains(y) ?? false));
                                })
                                .Select<Schemas.Entities.Patients.Patient, IObjectFinderElement>(x => new ObjectFinderPatient(x)));
                            break;
                        case "patientgroup":
                            PatientDB pgdb = new PatientDB();
                            IEnumerable<PatientGroup> ipgs = pgdb.GetPatientGroups(session).ToList();
                            list.AddRange(ipgs.Where(x =>
                                {
                                    // Patient groups are matched against the filter through their
                                    // Branch name.
                                    if (x.Status != 1) return false;
                                    if (this.HasElementInCollection(parent, x)) return false;
                                    return filter == null || filter.Any(y => x.Branch.Name?.ToLower()?.Contains(y) ?? false);
                                })
                                .Select<Schemas.Entities.Patients.PatientGroup, IObjectFinderElement>(x => new ObjectFinderPatientGroup(x)));
                            break;
                    }
                }

                // The total passed to DataResult is the count before paging: with 25 matches,
                // start 20 and count 10, the answer holds the last 5 items and a total of 25.
                var answ = new DataResult(list.OrderBy(x => x.Name).Skip(start).Take(count).ToList(), start, list.Count);
                this._rfd.AddAnswer(answ);
            }
        }

        /// <summary>
        /// Reads the pair of elements and dispatches on the request type: DELETE removes the link,
        /// PUT adds it, GET lists the members of one element, and any other type throws.
        /// </summary>
        private void Members(ISession session)
        {
            IObjectFinderElement elem1 = this._rq.GetArgument<IObjectFinderElement>("elem1");
            IObjectFinderElement elem2 = this._rq.GetArgument<IObjectFinderElement>("elem2");

            switch (this._rq.RequestType)
            {
                case RequestQueryType.DELETE:
                    this.DeleteMember(session, elem1, elem2);
                    break;
                case RequestQueryType.PUT:
                    this.AddMember(session, elem1, elem2);
                    break;
                case RequestQueryType.GET:
                    // GET needs only one element, so elem2 stands in when elem1 was not sent; if
                    // both are sent, elem1 is used.
                    if (elem1 == null && elem2 != null) elem1 = elem2;
                    this.GetMembers(session, elem1);
                    break;
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// After sorting, elem1 selects the owner whose helper stores elem2 as a member; an owner
        /// kind outside these four throws before any answer is added, and true is answered only
        /// after the helper returns.
        /// </summary>
        private void AddMember(ISession session, IObjectFinderElement elem1, IObjectFinderElement elem2)
        {
            // Sorting makes the result independent of argument order, so (Employee, Patient) and
            // (Patient, Employee) both reach AddMemberForPatient with the employee as member.
            SortObjectFinderElement(ref elem1, ref elem2);

            PatientDB pdb = new PatientDB();
            if (elem1 is ObjectFinderPatient)
            {
                pdb.AddMemberForPatient(session, (int)elem1.Id, elem2);
            }
            else if (elem1 is ObjectFinderPatientGroup)
            {
                pdb.AddMemberForPatientGroup(session, (int)elem1.Id, elem2);
            }
            else if (elem1 is ObjectFinderEmployee)
            {
                EmployeesDB.AddMemberForEmployee(session, (int)elem1.Id, elem2);
            }
            else if (elem1 is ObjectFinderEmployeeTeam)
            {
                EmployeesDB.AddMemberForEmployeeTeam(session, (int)elem1.Id, elem2);
            }
            else
            {
                throw new Exception();
            }
            this._rfd.AddAnswer(true);
        }

        /// <summary>
        /// Works like AddMember but removes the link; here only patient, employee and employee team
        /// owners are dispatched, and any other owner kind throws.
        /// </summary>
        private void DeleteMember(ISession session, IObjectFinderElement elem1, IObjectFinderElement elem2)
        {
            SortObjectFinderElement(ref elem1, ref elem2);

            PatientDB pdb = new PatientDB();
            if (elem1 is ObjectFinderPatient)
            {
                pdb.RemoveMemberForPatient(session, (int)elem1.Id, elem2);
            }
            else if (elem1 is ObjectFinderEmployee)
            {
                EmployeesDB.RemoveMemberForEmployee(session, (int)elem1.Id, elem2);
            }
            else if (elem1 is ObjectFinderEmployeeTeam)
            {
                EmployeesDB.RemoveMemberForEmployeeTeam(session, (int)elem1.Id, elem2);
            }
            else
            {
                throw new Exception();
            }
            this._rfd.AddAnswer(true);
        }

        /// <summary>
        /// Answers with the members of one element, chosen by its kind; a null or other kind throws
        /// and becomes a 500 answer.
        /// </summary>
        private void GetMembers(ISession session, IObjectFinderElement elem)
        {
            PatientDB pdb = new PatientDB();
            if (elem is ObjectFinderPatient)
            {
                this._rfd.AddAnswer(pdb.GetMembersForPatient(session, (int)elem.Id));
            }
            else if (elem is ObjectFinderPatientGroup)
            {
                this._rfd.AddAnswer(pdb.GetMembersForPatientGroup(session, (int)elem.Id));
            }
            else if (elem is ObjectFinderEmployee)
            {
                this._rfd.AddAnswer(EmployeesDB.GetMembersForEmployee(session, (int)elem.Id));
            }
            else if (elem is ObjectFinderEmployeeTeam)
            {
                this._rfd.AddAnswer(EmployeesDB.GetMembersForEmployeeTeam(session, (int)elem.Id));
            }
            else
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Swaps the pair so elem1 holds the kind earliest in the order patient, employee, employee
        /// team, patient group. Traced: (EmployeeTeam, Employee) swaps because elem2 is an employee
        /// and elem1 is not a patient; (Patient, Employee) stays; (PatientGroup, EmployeeTeam)
        /// swaps; (EmployeeTeam, PatientGroup) stays.
        /// </summary>
        private static void SortObjectFinderElement(ref IObjectFinderElement elem1, ref IObjectFinderElement elem2)
        {
            if ((elem2 is ObjectFinderEmployee && !(elem1 is ObjectFinderPatient)) ||
                (elem2 is ObjectFinderPatient) ||
                (elem2 is ObjectFinderEmployeeTeam && elem1 is ObjectFinderPatientGroup))
            {
                IObjectFinderElement e = elem2;
                elem2 = elem1;
                elem1 = e;
            }

        }
    }
}
