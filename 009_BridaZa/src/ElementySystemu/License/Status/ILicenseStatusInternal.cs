
/*
 * License status access: a loaded flag, a database identifier, and a license lookup by integer ID.
 */
namespace BridaZa.ElementySystemu.License.Status
{
    public interface ILicenseStatusInternal
    {
        bool DataLoaded { get; }
        string DBIdentifier { get; }
        ModuleLicense FindLicense(int iD);
    }
}
