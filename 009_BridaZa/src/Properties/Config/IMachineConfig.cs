/*
 * Configuration members needed at machine level: paths, the four interface-typed configuration
 * elements, and the local database file name; every member here is a getter or a query, so nothing
 * in this contract edits them.
 */
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Configs;
using BridaZa.Database.Main;

namespace BridaZa.Properties.Config
{
    /// <summary>
    /// The read-only machine configuration shared by IBridaZaConfig and IEditableMachineConfig.
    /// </summary>
    public interface IMachineConfig
    {
        ConfigPaths Paths { get; }

        IConnectionConfigElement ConnectionConfig { get; }
        IProtectedConfigElement ProtectedConfig { get; }
        IInstallationConfigElement InstallationConfig { get; }
        IWebserviceConfigElement WebserviceConfig { get; }

        string GetLocalDBFilename();       
    }
}
