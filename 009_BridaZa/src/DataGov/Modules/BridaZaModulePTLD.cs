using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.Modules;

/// <summary>
/// Represents a module of Komplementarne.KOD documents.
/// </summary>
internal class BridaZaModulePTLD
    : BridaZaModuleBaseDocument
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public BridaZaModulePTLD() : base("PTLD", "Programy Terapii Logopedycznej Dziecka") { }

    /// <inheritdoc/>
    public override IEnumerable<DocumentType> Documents
    {
        get
        {
            // The iterator is rebuilt on every enumeration and always yields exactly one item, the
            // PTLD document type.
            yield return DocumentType.PTLD;
        }
    }
}
