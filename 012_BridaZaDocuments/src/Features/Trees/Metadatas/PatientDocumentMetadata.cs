using BridaZa.Stuff.General.Documents;

namespace BridaZa.Documents.Features.Trees.Metadatas
{
    /// <summary>
    /// Which document to open or create: its type and the id it is opened by.
    /// </summary>
    public class PatientDocumentMetadata
    {
        public DocumentType DocumentType { get; }
        public int Id { get; }

        public PatientDocumentMetadata(DocumentType documentType, int id)
        {
            DocumentType = documentType;
            Id = id;
        }
    }
}
