/*
 * Dictionary entry adding a description and a short name.
 */
namespace BridaZa.Database.Schemas.Entities.Interfaces
{
    public interface IDictionaryBranchAndTeam : IDictionaryDefaultData
    {
        string Description { get; }
        string ShortName { get; }
    }
}
