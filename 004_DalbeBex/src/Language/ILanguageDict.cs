/*
 * Looks up a text by key, or by path and key, with replacement strings.
 */
namespace DalbeBex.Language
{
    public interface ILanguageDict
    {
        string GetText(string key, params string[] replace);
        string GetTextPath(string path, string key, params string[] replace);
    }
}
