/*
 * Holds one static string prefix, LANGUAGE_SEX, for building text keys.
 */
namespace BridaZa.Stuff.Resources.Language;

internal class Dic {
    internal static string LANGUAGE_SEX = "txt.BridaZa.Stuff.Sex.";
}
