using BridaZa.DataGov.KOGS;

namespace BridaZa.DataGov.KOGS.Parts
{
    /// <summary>
    /// None is the default value, 0.
    /// </summary>
    public enum EnumKOGSStudyType
    {
        None,
        Individual,
        Group,
        // The names the path card and the older study give the path not yet chosen.
        Undefined = None,
        Empty = None
    }
}
