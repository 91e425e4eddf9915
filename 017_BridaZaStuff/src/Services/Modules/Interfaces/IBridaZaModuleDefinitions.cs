/*
 * Initialize attaches the definitions to the main window and Uninitialize detaches them. The
 * definitions list the modules and settings they make available.
 */
using System.Collections.Generic;

namespace BridaZa.Stuff.Services.Modules.Interfaces
{
    public interface IBridaZaModuleDefinitions
    {
        void Initialize(IBridaZaWindow window);
        void Uninitialize();

        IEnumerable<IBridaZaModule> GetAvaliableModules();
        IEnumerable<IBridaZaSetting> GetAvaliableSettings();
    }
}
