/*
 * Handles patient requests after the dispatcher has taken the first path segment. Each level
 * removes the next segment from the shared request query, so segments are used up in order: for
 * "patient/members/patient", the constructor reads "members" and OptionForMembers reads "patient".
 * The constructor opens one session and transaction, routes by segment and request type to a
 * PatientDB repository, and writes results through the shared answer object. A thrown exception
 * rolls back and answers 500. Otherwise the finally block commits, including after the early
 * returns from the switch.
 */
using DalbeBex.Data;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.NHibernates;
using BridaZa.Database.Schemas.NHibernates.Queries;
using BridaZa.Database.Schemas.Repositories.Enums;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using NHibernate;
using NHibernate.Mapping;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;

namespace BridaZa.Database.Requests.Paths;

public class PathPatient
{
    /// <summary>
    /// FILTER, START, COUNT and USED_ID are the argument keys read by the list query that runs when
    /// no further segment follows.
    /// </summary>
    internal const string FILTER = "filter";
    internal const string START = "start";
    internal const string COUNT = "count";
    internal const string USED_ID = "usedIds";
    internal const string TYPES = "types";
    internal const string PARENT = "parent";

    /// <summary>
    /// Set once in the constructor and shared with the helper methods, which read more path
    /// segments and arguments from rq and write answers through rfd.
    /// </summary>
    private RequestQueryAndTransferAnswer rfd;
    private IRequestQuery rq;

    public PathPatient(RequestQueryAndTransferAnswer queryAndResult)
    {
        rfd = queryAndResult;
        rq = queryAndResult.RequestQuery;
        // Takes the segment after the one the dispatcher used up. Null means no sub-resource was
        // named, and the request goes to the patient list branch below.
        string? path = rq.GetAndRemoveFirstElementPath();

        using (ISession session = rfd.SessionFactory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            // With FlushMode.Commit, changes are held until the commit in the finally block, so a
            // rollback in the catch discards them.
            session.FlushMode = FlushMode.Commit;
            try
            {
                if (path != null)
                {
                    switch (path)
                    {
                        case "profile":
                            // For "profile", only GET returns here. Other request types break out
                            // of the switch and reach the ACTION and PUT handling below, which is
                            // the only code after the switch that can run.
                            if (rq.RequestType == RequestQueryType.GET)
                            {
                                GetProfile();
                                // Returning from inside the try still runs the finally block, so
                                // the transaction is committed after each of these handlers.
                                return;
                            }
                            break;
                        case "members":
                            OptionForMembers(session);
                            return;
                        case "group":
                            OptionForGroup(session);
                            return;
                        default:
                            // Any other segment throws here; the catch below rolls back and
                            // answers 500.
                            throw new Exception("Brak obsługi żądania " + path + " dla pracownika.");
                    }

                    if (rq.RequestType == RequestQueryType.ACTION)
                    {
                        // ACTION restores a patient only when all four arguments are present. If
                        // any is missing, no answer is added and the empty transaction still
                        // commits.
                        if (rq.HasArgument("Firstname") && rq.HasArgument("Lastname") && rq.HasArgument("PESEL") && rq.HasArgument("Id"))
                        {
                            PatientDB repo = new PatientDB();
                            string firstname = rq.GetArgument<string>("Firstname");
                            string lastname = rq.GetArgument<string>("Lastname");
                            string pesel = rq.GetArgument<string>("PESEL");
                            long id = rq.GetArgument<long>("Id");

                            // The id returned by the repository becomes the answer body.
                            long patientId = repo.UndeletePatient(session, firstname, lastname, pesel, id);
                            rfd.AddAnswer(patientId);
                        }
                    }

                    if (rq.RequestType == RequestQueryType.PUT)
                    {
                        var data = rq.GetData<PatientData>();
                        // A missing body adds no answer at all, rather than an error.
                        if (data != null)
                        {
                            PatientDB repo = new PatientDB();
                            repo.UpdatePatientData(session, data);

                            rfd.AddAnswer(data);
                        }
                    }
                }
                else
                {
                    if (rq.RequestType == RequestQueryType.GET)
                    {
                        string? filter = rq.GetArgument<string>(FILTER);
                        // count defaults to 20 when absent. usedIds, when sent, replaces the empty
                        // list, so the repository gets an empty list when none was given.
                        int count = rq.GetArgument(COUNT, 20);
                        int start = rq.GetArgument<int>(START);
                        IList<long> usedPatientIdIds = new List<long>();
                        if (rq.HasArgument(USED_ID))
                        {
                            usedPatientIdIds = rq.GetArgument<IList<long>>(USED_ID);
                        }

                        PatientDB repo = new PatientDB();
                        var collection = repo.GetListOfPatients(session, start, count, filter, usedPatientIdIds);

                        rfd.AddAnswer(collection);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rolls back and answers 500 with the message. The finally block then finds no
                // active transaction, so it does not commit.
                session.GetCurrentTransaction()!.Rollback();
                rfd.AddAnswer(HttpStatusCode.InternalServerError, ex.Message);
            }
            finally
            {
                // Reached after success, or when no branch matched the request type; it commits
                // whatever the handlers wrote through the session.
                session.GetCurrentTransaction()?.Commit();
            }
        }
    }

    /// <summary>
    /// Reads one more segment and treats a missing segment and "patient" alike. Each branch reads
    /// "Id" as an int; DELETE and PUT also read a "Member" finder element. The answer is the
    /// repository's boolean or member list. Any other segment or request type adds no answer.
    /// </summary>
    private void OptionForMembers(ISession session)
    {
        string? path = rq.GetAndRemoveFirstElementPath();
        PatientDB repo = new PatientDB();
        if (path == null || path == "patient")
        {
            if (rq.RequestType == RequestQueryType.DELETE)
            {
                int usedId = rq.GetArgument<int>("Id");
                var member = rq.GetArgument<IObjectFinderElement>("Member");

                bool result = repo.RemoveMemberForPatient(session, usedId, member);
                rfd.AddAnswer(result);
            }
            else if (rq.RequestType == RequestQueryType.GET)
            {
                int usedId = rq.GetArgument<int>("Id");

                var result = repo.GetMembersForPatient(session, usedId);
                rfd.AddAnswer(result);
            }
            else if (rq.RequestType == RequestQueryType.PUT)
            {
                int usedId = rq.GetArgument<int>("Id");
                var member = rq.GetArgument<IObjectFinderElement>("Member");

                bool result = repo.AddMemberForPatient(session, usedId, member);
                rfd.AddAnswer(result);
            }
        }
        return;
    }

    /// <summary>
    /// With no further segment, GET with "Id" answers the group and PUT saves a posted group. With
    /// "DATES", GET answers the date ranges the repository returns for BranchId and the optional
    /// GroupId. Returns the segment it read, which the constructor ignores.
    /// </summary>
    private string? OptionForGroup(ISession session)
    {
        PatientDB repo = new PatientDB();
        string? path = rq.GetAndRemoveFirstElementPath();

        if (path == null)
        {
            if (rq.RequestType == RequestQueryType.GET && rq.HasArgument("Id"))
            {
                // An unknown id yields an empty PatientGroup instead of null, so the answer is
                // still a filled transfer object.
                var patientGroup = repo.GetGroupPatientDBById(session, rq.GetArgument<long>("Id")) ?? new PatientGroup();
                PatientGroupData data = new PatientGroupData();
                // Access is created here, then filled with employees first and employee teams
                // after, each wrapped as a finder element. Null collections are skipped.
                data.Access = new ObservableCollection<IObjectFinderElement>();
                data.FillToTransfer(patientGroup);

                if (patientGroup.Employees != null)
                {
                    foreach (var employee in patientGroup.Employees)
                    {
                        data.Access.Add(new ObjectFinderEmployee(employee));
                    }
                }

                if (patientGroup.EmployeeTeams != null)
                {
                    foreach (var employeeTeam in patientGroup.EmployeeTeams)
                    {
                        data.Access.Add(new ObjectFinderEmployeeTeam(employeeTeam));
                    }
                }

                rfd.AddAnswer(data);
            }
            // This is a separate if rather than else-if, but the two tests check different request
            // types, so at most one runs.
            if(rq.RequestType == RequestQueryType.PUT)
            {
                var data = rq.GetData<PatientGroupData>();
                if (data != null)
                {
                    repo.UpdateGroupPatientData(session, data);

                    rfd.AddAnswer(data);
                    
                }
            }
        }
        else if (path == "DATES")
        {
            if (rq.RequestType == RequestQueryType.GET)
            {
                // GroupId is optional and stays null when absent, while BranchId is read
                // unconditionally.
                long? groupId = null;
                if (rq.HasArgument("GroupId"))
                {
                    groupId = rq.GetArgument<long>("GroupId");
                }
                long branchId = rq.GetArgument<long>("BranchId");

                List<DateTimeRange> patientUsedRangeDates = repo.GetGroupPatientUsedRangeDateByBranchId(session, branchId, groupId);
                rfd.AddAnswer(patientUsedRangeDates);
            }
        }
        return path;
    }

    /// <summary>
    /// Runs in its own session and transaction, separate from the ones the constructor opened, and
    /// never commits them. Exceptions are rethrown, so the constructor's catch rolls back its own
    /// transaction and answers 500.
    /// </summary>
    private void GetProfile()
    {
        using (ISession session = rfd.SessionFactory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            session.FlushMode = FlushMode.Commit;
            try
            {
                PatientDB repo = new PatientDB();

                PatientData data = null;

                // All four arguments select a lookup by name, PESEL and id. "Id" alone selects a
                // load by id. With neither, no answer is added.
                if (rq.HasArgument("Firstname") && rq.HasArgument("Lastname") && rq.HasArgument("PESEL") && rq.HasArgument("Id"))
                {
                    string firstname = rq.GetArgument<string>("Firstname");
                    string lastname = rq.GetArgument<string>("Lastname");
                    string pesel = rq.GetArgument<string>("PESEL");
                    long id = rq.GetArgument<long>("Id");

                    var fd = repo.HasPatientByNameOrPesel(session, firstname, lastname, pesel, id);
                    rfd.AddAnswer(fd);
                }
                else if (rq.HasArgument("Id"))
                {
                    // Here "Id" is read as a string and parsed. A value that does not parse leaves
                    // data null, and null is still sent as the answer with status 200.
                    if (long.TryParse(rq.GetArgument<string>("Id"), out long patientId))
                    {
                        data = repo.GetPatientById(session, patientId);
                    }

                    rfd.AddAnswer(data);
                }
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
