
/*
 * Exposes a patient's first name, last name and PESEL number, all read-only.
 */
namespace BridaZa.Stuff.Providers.Database.Schemas
{
    public interface IPatientFullname
    {
        string Firstname { get; }
        string Lastname { get; }
        string PESEL { get; }
    }
}
