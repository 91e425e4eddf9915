/*
 * Lists four sphere states numbered 0 to 3; Fill is 0 and is therefore the default value.
 */
namespace BridaZa.DataGov.KORP.Elementy.Constans
{
    public enum KORP_SphereState
    {
        Fill = 0,
        Empty = 1,
        NoComplete = 2,
        NeedFill = 3
    }
}
