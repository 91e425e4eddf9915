/*
 * Contract for a profile that accepts one more branch at a time.
 */
using BridaZa.Database.Schemas.Transfers.Dictionaries;

namespace BridaZa.Authentication.Features.Teams.Interfaces
{
    public interface ITeamAndGroupProfile
    {
        void AddNextBranch(DictionaryBranchData dbd);
    }
}
