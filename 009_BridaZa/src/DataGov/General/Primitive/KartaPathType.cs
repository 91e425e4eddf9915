/*
 * Card path values; None is zero and marks no path chosen.
 */
namespace BridaZa.DataGov.General.Primitive
{
    public enum KartaPathType
    {
        None = 0,
        PathA,
        PathPRE
    }
}
