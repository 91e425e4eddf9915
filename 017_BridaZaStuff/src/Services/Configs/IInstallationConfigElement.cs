/*
 * Installation settings: one URI string and whether the installation is local.
 */
namespace BridaZa.Stuff.Services.Configs
{
    public interface IInstallationConfigElement
    {
        string LicznikNieplynnosciUri { get; }
        bool LocalInstallation { get; }
    }
}
