/*
 * Numeric card kinds written in hexadecimal, so TypePreXX 0x10 is 16 and TypeP 0x11 is 17.
 */
namespace BridaZa.DataGov.General.Study.Cards
{
    public enum StudyCardTypes
    {
        TypeW = 0x00000001,
        TypeA = 0x00000002,
        TypeC = 0x00000003,
        TypeD = 0x00000004,
        TypePreXX = 0x00000010,
        TypeP = 0x00000011,
        TypePD = 0x00000005
    }
}
