/*
 * Document id, priority, status and Wrote for an entity linked to a document.
 */
namespace BridaZa.Database.Schemas.Entities
{
    public interface IEntityDocumentId
    {
        string DocumentId { get; set; }
        int Priority { get; set; }
        int Status { get; set; }
        string Wrote { get; set; }
    }
}
