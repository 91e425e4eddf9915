using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.Modules;

/// <summary>
/// Represents a module of Komplementarne.KOD documents.
/// </summary>
internal class BridaZaModuleWWRD
    : BridaZaModuleBaseDocument
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public BridaZaModuleWWRD() : base("WWRD", "Wczesne Wspomaganie Rozwoju Dziecka") { }

    /// <inheritdoc/>
    public override IEnumerable<DocumentType> Documents
    {
        get
        {
            // An empty sequence means this module declares no document types; enumerating
            // Documents yields zero items, never null.
            yield break;
        }
    }
}
