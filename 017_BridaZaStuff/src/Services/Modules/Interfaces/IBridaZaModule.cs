/*
 * Identifies a module by its Code and Name strings and an integer Version.
 */
namespace BridaZa.Stuff.Services.Modules.Interfaces
{
    public interface IBridaZaModule
    {
        string Code { get; }
        string Name { get; }
        int Version { get; }
    }
}
