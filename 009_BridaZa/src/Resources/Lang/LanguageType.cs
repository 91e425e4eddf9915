/*
 * Lists languages; Polski is the only member and has the value 0.
 */
namespace BridaZa.Resources.Lang
{
    internal enum LanguageType
    {
        Polski = 0
    }
}
