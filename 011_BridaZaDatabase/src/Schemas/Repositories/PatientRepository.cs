/*
 * Wraps patient and patient-group data operations as requests sent to a shared request service.
 * Each method builds a RequestQuery from a request type (GET, PUT or ACTION), path segments under
 * "patient", named arguments or a data payload, then awaits ExecuteAsync on the injected service.
 * Most methods convert the answer with GetAnswerObject to a concrete type; two return the raw
 * IRequestAnswer for the caller to unpack. The only state is the service reference set once in the
 * constructor, and no call depends on an earlier one.
 */
using DalbeBex.Data;
using BridaZa.Database.Requests;
using BridaZa.Database.Schemas.NHibernates;
using BridaZa.Database.Schemas.Repositories.Enums;
using BridaZa.Database.Schemas.Repositories.Interfaces;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Database.Schemas;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BridaZa.Database.Schemas.Repositories
{
    public class PatientRepository : IPatientRepository, IDatabaseRepository
    {
        /// <summary>
        /// Single shared dependency; every method sends its request through it, so the repository
        /// cannot work until the constructor has set it.
        /// </summary>
        private IRequestServiceExecute requestService;

        /// <summary>
        /// Internal, so instances can only be created from within the same assembly.
        /// </summary>
        internal PatientRepository(IRequestServiceExecute irs) 
        { 
            this.requestService = irs;
        }

        /// <summary>
        /// Returns the unconverted answer, leaving the caller to choose the type passed to
        /// GetAnswerObject.
        /// </summary>
        public async Task<IRequestAnswer> GetPatientById(int id)
        {
            var request = new RequestQuery(RequestQueryType.GET).AddPath("patient", "profile").AddArgument("Id", id);
            // ConfigureAwait(false) lets the continuation run without resuming on the caller's
            // captured synchronization context.
            return await requestService.ExecuteAsync(request).ConfigureAwait(false);
        }

        public async Task<IEnumerable<IObjectFinderElement>> GetMembersForPatients(int id)
        {
            var request = new RequestQuery(RequestQueryType.GET).AddPath("patient", "members").AddArgument("Id", id);
            // The answer is read as a List of IObjectFinderElement and handed back typed as
            // IEnumerable.
            return (await requestService.ExecuteAsync(request).ConfigureAwait(false)).GetAnswerObject<List<IObjectFinderElement>>();
        }

        public async Task<KeyValuePair<PatientStateInDatabaseEnum, int>> HasPatientByNameOrPESEL(string firstname, string lastName,
                                                                                           string pesel, long userId)
        {
            // Uses the same GET "patient/profile" path as GetPatientById; the request differs only
            // by the name and PESEL arguments, and userId goes under the "Id" key.
            var request = new RequestQuery(RequestQueryType.GET).AddPath("patient", "profile")
                                                                .AddArgument("Firstname", firstname)
                                                                .AddArgument("Lastname", lastName)
                                                                .AddArgument("PESEL", pesel)
                                                                .AddArgument("Id", userId);
            var response = await requestService.ExecuteAsync(request).ConfigureAwait(false);
            // The answer is read as a pair of a PatientStateInDatabaseEnum value and an int.
            return response.GetAnswerObject<KeyValuePair<PatientStateInDatabaseEnum, int>>();
        }

        public async Task<long> UndeletePatient(string firstname, string lastName,
                                                                                           string pesel, long userId)
        {
            // An ACTION request named "undelete" on the profile path, carrying the same four
            // arguments as the lookup in HasPatientByNameOrPESEL.
            var request = new RequestQuery(RequestQueryType.ACTION, "undelete").AddPath("patient", "profile")
                                                                .AddArgument("Firstname", firstname)
                                                                .AddArgument("Lastname", lastName)
                                                                .AddArgument("PESEL", pesel)
                                                                .AddArgument("Id", userId);
            var response = await requestService.ExecuteAsync(request).ConfigureAwait(false);
            return response.GetAnswerObject<long>();
        }

        public async Task<IPatientFullname> UpdatePatientData(IPatientFullname data)
        {
            var request = new RequestQuery(RequestQueryType.PUT).AddPath("patient", "profile").AddData(data);
            var response = await requestService.ExecuteAsync(request).ConfigureAwait(false);
            // The answer is read as the concrete PatientData and returned through the
            // IPatientFullname interface.
            return response.GetAnswerObject<PatientData>();
        }

        public async Task<CollectionResolve<PatientData>> GetGroupPatientByFilter(string filter, int start, int count, IEnumerable<long> usedIds = null)
        {
            // Start and count page the filtered results; usedIds defaults to null and is added as
            // an argument as it stands.
            var request = new RequestQuery(RequestQueryType.GET).AddPath("patient").AddArgument("filter",filter).AddArgument("start",start).AddArgument("count",count).AddArgument("usedIds", usedIds);
            return (await requestService.ExecuteAsync(request).ConfigureAwait(false)).GetAnswerObject<CollectionResolve<PatientData>>();
        }

        public async Task<IRequestAnswer> GetGroupPatientById(long id)
        {
            // Like GetPatientById, hands back the raw answer, here for the "patient/group" path.
            var request = new RequestQuery(RequestQueryType.GET).AddPath("patient", "group").AddArgument("Id", id);
            return await requestService.ExecuteAsync(request).ConfigureAwait(false);
        }

        public async Task<PatientGroupData> UpdateGroupPatientData(PatientGroupData data)
        {
            var request = new RequestQuery(RequestQueryType.PUT).AddPath("patient", "group").AddData(data);
            return (await requestService.ExecuteAsync(request).ConfigureAwait(false)).GetAnswerObject<PatientGroupData>();
        }

        public async Task<List<DateTimeRange>> GetGroupPatientRangeDateByBranchId(long branchId, long? groupId)
        {
            // The groupId argument is added even when it is null; the third path segment is
            // "DATES".
            var request = new RequestQuery(RequestQueryType.GET).AddPath("patient", "group", "DATES")
                .AddArgument("GroupId", groupId).AddArgument("BranchId", branchId);
            return (await requestService.ExecuteAsync(request).ConfigureAwait(false)).GetAnswerObject<List<DateTimeRange>>();
        }
    }
}
