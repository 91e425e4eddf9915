/*
 * Identifies the patient linked to a document by its data id.
 */
namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    public interface IListDocumentPatientInfo
    {
        int IdData { get; }
    }

}
