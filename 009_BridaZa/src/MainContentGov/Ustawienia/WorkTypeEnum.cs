/*
 * Work type values start at 1, so the default zero matches no member.
 */
namespace BridaZa.MainContentGov.Ustawienia
{
    public enum WorkTypeEnum
    {
        FirstUser = 1,
        FirtUserSummary = 2
    }
}
