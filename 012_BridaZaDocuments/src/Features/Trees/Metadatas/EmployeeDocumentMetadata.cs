using BridaZa.Stuff.General.Documents;

namespace BridaZa.Documents.Features.Trees.Metadatas
{
    /// <summary>A document opened from an employee's list: its type and id.</summary>
    public class EmployeeDocumentMetadata : PatientDocumentMetadata
    {
        public EmployeeDocumentMetadata(DocumentType documentType, int id) : base(documentType, id) { }
    }
}
