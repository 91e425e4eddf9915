/*
 * Lists the DocumentType values that a module exposes.
 */
using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.Stuff.Services.Modules.Interfaces
{
    public interface IBridaZaModuleDocument
    {
        IEnumerable<DocumentType> Documents { get; }
    }
}
