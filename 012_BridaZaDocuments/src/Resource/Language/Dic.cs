namespace BridaZa.Documents.Resource.Language
{
    /// <summary>
    /// Prefixes of the language keys of the documents module; each ends with a dot, as
    /// LanguageDict.GetTextPath joins it to the key as it stands.
    /// </summary>
    public static class Dic
    {
        public const string LANGUAGE_PREFIX_LIST_DOC = "txt.BridaZa.Documents.List.";
        public const string LANGUAGE_PREFIX_LIST_ERRORS = "txt.BridaZa.Documents.List.Errors.";
        public const string LANGUAGE_PREFIX_TREE = "txt.BridaZa.Documents.Tree.";
    }
}
