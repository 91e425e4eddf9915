using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.Modules;

/// <summary>
/// Represents a module of Komplementarne.KOD documents.
/// </summary>
internal class BridaZaModuleKOLD 
    : BridaZaModuleBaseDocument
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public BridaZaModuleKOLD() : base("KOLD", "Karty Oceny Logopedycznej Dziecka") { }

    /// <inheritdoc/>
    public override IEnumerable<DocumentType> Documents
    {
        get
        {
            // The iterator is rebuilt on every enumeration and always yields exactly one item, the
            // KOLD document type.
            yield return DocumentType.KOLD;
        }
    }
}
