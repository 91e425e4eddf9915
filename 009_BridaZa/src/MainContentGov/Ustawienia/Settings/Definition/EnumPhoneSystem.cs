
/*
 * Phone system choices with explicit values: IPA is 0 and AS is 1.
 */
namespace BridaZa.MainContentGov.Ustawienia.Settings.Definition
{
    public enum EnumPhoneSystem
    {
        IPA = 0,
        AS = 1
    }
}
