/*
 * Patient repository contract that mixes a raw IRequestAnswer lookup by int id with typed async
 * results. A lookup by names, PESEL and user id returns a PatientStateInDatabaseEnum value paired
 * with an int, and UndeletePatient takes the same inputs and returns a long.
 */
using BridaZa.Database.Schemas.Repositories.Enums;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Database.Schemas;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BridaZa.Database.Schemas.Repositories.Interfaces
{
    public interface IPatientRepository : IDatabaseRepository
    {
        Task<IRequestAnswer> GetPatientById(int id);
        Task<KeyValuePair<PatientStateInDatabaseEnum, int>> HasPatientByNameOrPESEL(string firstname, string lastName, string pesel, long userId);
        Task<long> UndeletePatient(string firstname, string lastName, string pesel, long userId);
        Task<IPatientFullname> UpdatePatientData(IPatientFullname data);
        Task<IEnumerable<IObjectFinderElement>> GetMembersForPatients(int id);
    }
}
