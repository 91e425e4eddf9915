using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.Modules;

/// <summary>
/// Represents a module of Komplementarne.KOD documents.
/// </summary>
internal class BridaZaModuleKOZE
    : BridaZaModuleBaseDocument
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public BridaZaModuleKOZE() : base("KOZE", "Karty Oceny Zachowania Emocji") { }

    /// <inheritdoc/>
    public override IEnumerable<DocumentType> Documents
    {
        get
        {
            // The iterator is rebuilt on every enumeration and always yields exactly one item, the
            // KOZE document type.
            yield return DocumentType.KOZE;
        }
    }
}
