/*
 * Holds the password and machine identifier stored in the encrypted section, plus two public
 * fields that the configuration system neither reads nor writes.
 */
using System;
using System.Configuration;
using BridaZa.Stuff.Services.Configs;

namespace BridaZa.Properties.Config.Elements;

public class ProtectedConfigElement : ConfigurationElement, IProtectedConfigElement
{
    public DateTime DemoLastDate;
    public int DemoRemain;

    [ConfigurationProperty("passwordrdb", IsRequired = false)]
    public string PasswordRdb
    {
        get => (string)base["passwordrdb"];
        set => base["passwordrdb"] = value;
    }

    [ConfigurationProperty("guidmachineconfig", IsRequired = false)]
    public string GuidMachineConfig
    {
        get => (string)base["guidmachineconfig"];
        set => base["guidmachineconfig"] = value;
    }

    /// <summary>
    /// Copies only the two configuration properties from another element; this element's public
    /// fields are left as they are.
    /// </summary>
    public void Set(ProtectedConfigElement pce)
    {
        PasswordRdb = pce.PasswordRdb;
        GuidMachineConfig = pce.GuidMachineConfig;
    }

    /// <summary>
    /// Returns a new detached element with the same two values; its public fields start at their
    /// defaults.
    /// </summary>
    public IProtectedConfigElement Copy() => new ProtectedConfigElement 
        {
            PasswordRdb = PasswordRdb,
            GuidMachineConfig = GuidMachineConfig
        };
}
