using BridaZa.Stuff.General.Documents;

namespace BridaZa.Documents.Features.Trees.Metadatas
{
    /// <summary>A document created from a study: its type and the study's id.</summary>
    public class BadanieDocumentMetadata : PatientDocumentMetadata
    {
        public BadanieDocumentMetadata(DocumentType documentType, int idBadania) : base(documentType, idBadania) { }
    }
}
