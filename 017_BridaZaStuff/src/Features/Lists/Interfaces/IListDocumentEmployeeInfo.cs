/*
 * Identifies the employee linked to a document by its data id.
 */
namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    public interface IListDocumentEmployeeInfo
    {
        int IdData { get; }
    }

}
