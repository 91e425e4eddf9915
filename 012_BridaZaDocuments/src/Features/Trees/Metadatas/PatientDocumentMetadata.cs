using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.Features.Trees.Metadatas
{
    /// <summary>
    /// Which document to open or create: its type and the id it is opened by (negative: a new document,
    /// as the document factory reads TargetId).
    /// </summary>
    public class PatientDocumentMetadata : IMetadataToDocument
    {
        public DocumentType DocumentType { get; }
        public int Id { get; private set; }

        public PatientDocumentMetadata(DocumentType documentType, int id)
        {
            DocumentType = documentType;
            Id = id;
        }

        DocumentType IMetadataToDocument.TargetDocumentType => DocumentType;
        int IMetadataToDocument.TargetId { get => Id; set => Id = value; }
        public Dictionary<string, int> SourcesId { get; } = new Dictionary<string, int>();
    }
}
