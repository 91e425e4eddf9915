using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.Features.Trees.Metadatas
{
    /// <summary>
    /// Which document to open or create: its type and the id it is opened by (negative: a new
    /// one), with the ids of the records it is created for (PatientId, UserId, ...).
    /// </summary>
    public class PatientDocumentMetadata : IMetadataToDocument
    {
        public DocumentType DocumentType { get; }
        public int Id => TargetId;
        public DocumentType TargetDocumentType => DocumentType;
        public int TargetId { get; set; }
        public Dictionary<string, int> SourcesId { get; } = new Dictionary<string, int>();

        public PatientDocumentMetadata(DocumentType documentType, int id)
        {
            DocumentType = documentType;
            TargetId = id;
        }
    }
}
