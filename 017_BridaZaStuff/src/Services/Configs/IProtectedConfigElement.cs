/*
 * Holds a machine config GUID string and a password, with Copy returning another instance.
 */
namespace BridaZa.Stuff.Services.Configs
{
    public interface IProtectedConfigElement
    {
        string GuidMachineConfig { get; }
        string PasswordRdb { get; }

        IProtectedConfigElement Copy();
    }
}
