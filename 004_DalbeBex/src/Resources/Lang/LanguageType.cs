/*
 * Selectable languages; Polski, value 0, is the only one.
 */
namespace DalbeBex.Resources.Lang
{
    public enum LanguageType
    {
        Polski = 0
    }
}
