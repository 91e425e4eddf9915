using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.Features.Trees.Metadatas
{
    /// <summary>
    /// Which document to open or create: its type and the id it is opened by. As IMetadataToDocument (the
    /// document factory creating a document again after a refusal) it asks for a new document of the type
    /// for the patient of that id.
    /// </summary>
    public class PatientDocumentMetadata : IMetadataToDocument
    {
        public DocumentType DocumentType { get; }
        public int Id { get; }

        public PatientDocumentMetadata(DocumentType documentType, int id)
        {
            DocumentType = documentType;
            Id = id;
        }

        public DocumentType TargetDocumentType => DocumentType;
        public int TargetId { get; set; } = -1;
        public Dictionary<string, int> SourcesId => Id >= 0 ? new Dictionary<string, int> { ["PatientId"] = Id } : null;
    }
}
