/*
 * Finds an active module license by code, or any active license, and exposes a database identifier
 * string.
 */
using BridaZa.Stuff.General.Licenses;

namespace BridaZa.Stuff.Services
{
    public interface ILicenseStatus
    {
        string DBIdentifierForPeople { get; }

        IModuleLicense FindActiveLicense(LicenseModuleCode moduleCode);

        IModuleLicense GetAnyActiveLicense();
    }
}
