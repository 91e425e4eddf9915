using System.Collections.Generic;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Modules.Interfaces;

namespace BridaZa.DataGov.Modules;

/// <summary>
/// Represents a base abstract class for Komplementarne.KOD documents modules.
/// </summary>
public abstract class BridaZaModuleBaseDocument : IBridaZaModule, IBridaZaModuleDocument
{
    /// <summary>
    /// Code and Name are set only by the constructor and never changed afterwards, so both stay
    /// fixed for the module's lifetime.
    /// </summary>
    private string
        _code,
        _name;

    /// <summary>
    /// Gets the collection of supported <see cref="DocumentType"/>.
    /// </summary>
    public abstract IEnumerable<DocumentType> Documents { get; }

    /// <summary>
    /// Gets the code identifier of the module.
    /// </summary>
    public string Code
    {
        get => _code;
    }
    /// <summary>
    /// Gets the name of the module.
    /// </summary>
    public string Name
    {
        get => _name;
    }
    /// <summary>
    /// Gets the version of the module; a module registers once per code and version.
    /// </summary>
    public virtual int Version => 1;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="code">The code name of the module.</param>
    /// <param name="name">The full name of the module.</param>
    public BridaZaModuleBaseDocument(string code, string name)
    {
        // The values are stored as given, with no null or empty check, so derived constructors
        // must pass the final code and name.
        _code = code;
        _name = name;
    }
}
