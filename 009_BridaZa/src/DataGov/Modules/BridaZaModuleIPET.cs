using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.Modules;

/// <summary>
/// Represents a module of Komplementarne.KOD documents.
/// </summary>
internal class BridaZaModuleIPET
    : BridaZaModuleBaseDocument
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public BridaZaModuleIPET() : base("IPET", "Indywidualny Program Edukacyjno-Teraupeutyczny") { }

    /// <inheritdoc/>
    public override IEnumerable<DocumentType> Documents
    {
        get
        {
            // An empty sequence means this module declares no document types; callers enumerating
            // Documents get zero items, not null.
            yield break;
        }
    }
}
