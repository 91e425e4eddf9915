/*
 * Exposes no modules and a single settings entry, with a new OrganizationalunitSettings created on
 * each enumeration. Initialize and Uninitialize do nothing.
 */
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules.Interfaces;
using System.Collections.Generic;

namespace BridaZa.OrganizationalUnit
{
    public class ModuleDefinitions : IBridaZaModuleDefinitions
    {
        public IEnumerable<IBridaZaModule> GetAvaliableModules()
        {
            yield break;
        }

        public IEnumerable<IBridaZaSetting> GetAvaliableSettings()
        {
            yield return new Features.Settings.OrganizationalunitSettings();
        }

        public void Initialize(IBridaZaWindow window)
        {

        }

        public void Uninitialize()
        {

        }

    }
}
