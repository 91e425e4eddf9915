/*
 * Turns one imported input string into a decoded output string.
 */
namespace DalbeBex.Insert.GT.Helpers
{
    public interface IImportedTextDecoder
    {
        string Decode(string input);
    }
}
