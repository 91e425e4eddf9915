/*
 * Base dictionary entry: an Id plus read-only name and status.
 */
namespace BridaZa.Database.Schemas.Entities.Interfaces
{
    public interface IDictionaryDefaultData : IEntityId
    {
        string Name { get; }
        int Status { get; }
    }
}
