/*
 * Dictionary entry extended with an integer Kind.
 */
namespace BridaZa.Database.Schemas.Entities.Interfaces
{
    public interface IDictionaryProfessionData : IDictionaryDefaultData
    {
        int Kind { get; }
    }
}
