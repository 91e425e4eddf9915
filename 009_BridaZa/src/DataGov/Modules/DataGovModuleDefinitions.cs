using System.Collections.Generic;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules.Interfaces;

namespace BridaZa.DataGov.Modules;

/// <summary>
/// Hands the study modules of DataGov to the module manager, which creates every
/// IBridaZaModuleDefinitions of the BridaZa assemblies; it adds no settings.
/// </summary>
public class DataGovModuleDefinitions : IBridaZaModuleDefinitions
{
    public void Initialize(IBridaZaWindow window)
    {
    }

    public void Uninitialize()
    {
    }

    public IEnumerable<IBridaZaModule> GetAvaliableModules()
    {
        yield return new BridaZaModuleKORP();
        yield return new BridaZaModuleKOZE();
        yield return new BridaZaModuleKOLD();
        yield return new BridaZaModuleIPET();
        yield return new BridaZaModuleOLOG();
        yield return new BridaZaModulePTLD();
        yield return new BridaZaModulePTRP();
        yield return new BridaZaModuleWWRD();
        yield return new BridaZaModuleREPORT();
        yield return new BridaZaModuleSTATS();
    }

    public IEnumerable<IBridaZaSetting> GetAvaliableSettings()
    {
        yield break;
    }
}
