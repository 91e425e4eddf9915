/*
 * Lists the kinds of initial data package, with None as the zero default.
 */
namespace KDictionaries.Models.Initialization
{
    public enum InitialPackageKind
    {
        None = 0,
        Kindergarten = 1,
        School = 2
    }
}
