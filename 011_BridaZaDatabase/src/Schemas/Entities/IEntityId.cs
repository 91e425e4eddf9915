/*
 * Base contract giving entities a settable integer Id.
 */
namespace BridaZa.Database.Schemas.Entities
{
    public interface IEntityId
    {
        int Id { get; set; }
    }
}
