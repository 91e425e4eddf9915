using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.Modules;

/// <summary>
/// Represents a module of Komplementarne.KOD documents.
/// </summary>
internal class BridaZaModuleKORP
    : BridaZaModuleBaseDocument
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public BridaZaModuleKORP() : base("KORP", "Karty Oceny Rozwoju Psychoruchowego") { }

    /// <inheritdoc/>
    public override IEnumerable<DocumentType> Documents
    {
        get
        {
            // The iterator is rebuilt on every enumeration and always yields exactly one item, the
            // KORP document type.
            yield return DocumentType.KORP;
        }
    }
}
