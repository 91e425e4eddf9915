/*
 * Sphere states; Fill is the first member, so it is the zero default.
 */
namespace BridaZa.DataGov.General.Sekcje.Study
{
    public enum SphereState
    {
        Fill,
        Empty,
        NoComplete,
        NeedFill
    }
}
