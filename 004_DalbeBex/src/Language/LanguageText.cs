/*
 * Two ILanguageText implementations, so callers can mix them. LanguageText keeps a resource key
 * and optional replacement texts and resolves them through LanguageDict on every GetText call,
 * while LanguageTextString returns a fixed string unchanged.
 */
using DalbeBex.Resources.Lang.TextDict;

namespace DalbeBex.Language
{
    public struct LanguageText : ILanguageText
    {
        public string Key { get; private set; }
        public string[] ReplaceTexts { get; private set; }

        public LanguageText(string key)
        {
            Key = key;
            // With the one-argument constructor, ReplaceTexts stays null and that null is passed
            // on to LanguageDict.
            ReplaceTexts = null;
        }
        public LanguageText(string key, params string[] replaceTexts) : this(key)
        {
            ReplaceTexts = replaceTexts;
        }
        public string GetText() => LanguageDict.GetText(Key, ReplaceTexts);
    }
    public class LanguageTextString : ILanguageText
    {
        private string valueText;
        public LanguageTextString(string value)
        {
            valueText = value;
        }

        public string GetText() => valueText;
    }
}
