/*
 * Kinds of node in the parsed RTF tree, which RtfExtendedMethod checks.
 */
namespace Net.Sgoliver.NRtfTree.Core
{
    public enum RtfNodeType
    {
        Root,
        Keyword,
        Control,
        Text,
        Group,
        None
    }
}
