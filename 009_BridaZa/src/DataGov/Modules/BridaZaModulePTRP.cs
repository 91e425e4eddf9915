using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.Modules;

/// <summary>
/// Represents a module of Komplementarne.KOD documents.
/// </summary>
internal class BridaZaModulePTRP
    : BridaZaModuleBaseDocument
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public BridaZaModulePTRP() : base("PTRP", "Programy Terapii Psychoruchowej") { }

    /// <inheritdoc/>
    public override IEnumerable<DocumentType> Documents
    {
        get
        {
            // The iterator is rebuilt on every enumeration and always yields exactly one item, the
            // PTRP document type.
            yield return DocumentType.PTRP;
        }
    }
}
