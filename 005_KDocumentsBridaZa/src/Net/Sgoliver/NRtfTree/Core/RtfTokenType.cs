/*
 * Token kinds for RTF text, including group start, group end and end of input.
 */
namespace Net.Sgoliver.NRtfTree.Core
{
    public enum RtfTokenType
    {
        None,
        Keyword,
        Control,
        Text,
        Eof,
        GroupStart,
        GroupEnd
    }
}
