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
        Group
    }
}
