/*
 * Read-only document signature text and institution name.
 */
namespace BridaZa.Stuff.Services
{
    public interface IModuleLicense
    {
        string DocSignature { get; }
        string InstitutionName { get; }
    }
}
