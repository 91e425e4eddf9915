using System;
using System.Windows;
using DalbeBex.Language;

namespace DalbeBex.Resources.Lang.TextDict
{
    /// <summary>
    /// Looks texts up by key in the application's resources loaded by Language.SetLanguage;
    /// %1%, %2%, ... in a text are replaced by the given values. Instance hands the same look-up
    /// out as an ILanguageDict.
    /// </summary>
    public class LanguageDict : ILanguageDict
    {
        public static ILanguageDict Instance { get; } = new LanguageDict();

        /// <summary>
        /// The grammar of the current language (Polish): the form of a noun after a number.
        /// </summary>
        public static DalbeBex.Language.pl_PL.Liczebniki SyntaxDefinition { get; } = new DalbeBex.Language.pl_PL.Liczebniki();

        public static string GetText(string key, params string[] replace)
        {
            string result;
            try
            {
                result = Application.Current?.TryFindResource(key)?.ToString();
                if (result == null)
                    return "### " + key + " nie jest obiektem ###";
                if (replace != null)
                {
                    for (int i = 0; i < replace.Length; i++)
                    {
                        result = result.Replace("%" + (i + 1) + "%", String.IsNullOrEmpty(replace[i]) ? "(brak)" : replace[i]);
                    }
                }
            }
            catch (Exception)
            {
                return "### NO TEXT: " + key + " ###";
            }
            return result;
        }

        public static string GetTextPath(string path, string key, params string[] replace)
        {
            return GetText(path + key, replace);
        }

        string ILanguageDict.GetText(string key, params string[] replace) => GetText(key, replace);

        string ILanguageDict.GetTextPath(string path, string key, params string[] replace) => GetTextPath(path, key, replace);
    }
}
