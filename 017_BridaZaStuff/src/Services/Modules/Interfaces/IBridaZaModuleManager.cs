/*
 * Holds the module and settings collections, with Load and Unload calls.
 */
namespace BridaZa.Stuff.Services.Modules.Interfaces
{
    public interface IBridaZaModuleManager
    {
        BridaZaModuleCollection Modules { get; }
        BridaZaSettingsCollection Settings { get; }

        void Load();
        void Unload();
    }
}
