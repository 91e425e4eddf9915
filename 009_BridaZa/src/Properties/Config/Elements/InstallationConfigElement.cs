/*
 * Maps the installation section's two attributes onto typed properties kept in the configuration
 * element's property bag.
 */
using System.Configuration;
using BridaZa.Stuff.Services.Configs;

namespace BridaZa.Properties.Config.Elements;

public class InstallationConfigElement : ConfigurationElement, IInstallationConfigElement
{
    [ConfigurationProperty("localInstallation", IsRequired = false)]
    public bool LocalInstallation
    {
        get => (bool)base["localInstallation"]; 
        set => base["localInstallation"] = value;
    }

    /// <summary>
    /// When the attribute is absent from the file, this default file name is returned.
    /// </summary>
    [ConfigurationProperty("liczniknieplynnosci_uri", DefaultValue = 
        @"LicznikNieplynnosci.exe", IsRequired = false)]
    public string LicznikNieplynnosciUri
    {
        get =>  (string)base["liczniknieplynnosci_uri"]; 
        set => base["liczniknieplynnosci_uri"] = value;
    }
}
