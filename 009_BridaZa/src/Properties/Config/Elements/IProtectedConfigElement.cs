/*
 * Read-only machine-config identifier and remote database password, with copying.
 */
namespace BridaZa.Properties.Config.Elements
{
    public interface IProtectedConfigElement
    {
        string GuidMachineConfig { get; }
        string PasswordRdb { get; }

        ProtectedConfigElement Copy();
    }
}
