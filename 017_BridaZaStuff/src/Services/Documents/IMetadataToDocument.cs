/*
 * Identifies a target document by type and settable id, with source ids keyed by name.
 */
using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.Stuff.Services.Documents
{
    public interface IMetadataToDocument
    {
        DocumentType TargetDocumentType { get; }
        int TargetId { get; set; }
        Dictionary<string, int> SourcesId { get; }
    }
}
