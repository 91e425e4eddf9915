namespace BridaZa.Documents.Studies.StudyKOZE.Resources.Language
{
    /// <summary>
    /// Key prefixes of the KOZE study's texts in the program's language resources.
    /// </summary>
    public static class Dic
    {
        public const string LANGUAGE_PREFIX = "txt.Documents.Studies.StudyKOZE.";
        public const string LANGUAGE_PREFIX_RESULTS = LANGUAGE_PREFIX + "Results.";
        public const string LANGUAGE_PREFIX_NEEDCARD = LANGUAGE_PREFIX + "NeedCard.";
        public const string LANGUAGE_PREFIX_SUMMARYCARD = LANGUAGE_PREFIX + "SummaryCard.";
    }
}
