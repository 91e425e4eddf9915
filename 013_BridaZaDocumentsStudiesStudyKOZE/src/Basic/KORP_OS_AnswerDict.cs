using System.Collections.Generic;
using KORP_OS_AnswerDictListElement = BridaZa.Documents.Studies.StudyKOZE.v1.Basic.KORP_OS_AnswerDictListElement;

namespace BridaZa.Documents.Studies.StudyKOZE.Basic
{
    /// <summary>
    /// Obsługiwany słownik dla Raportu OW KOZE
    /// </summary>
    public class KORP_OS_AnswerDict
    {
        /// <summary>
        /// Tytuł obsługiwanej części raportu
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Pełny tytuł części raportu (obszar z jego nazwą); bez niego tytuł.
        /// </summary>
        public string FullTitle { get => _fullTitle ?? Title; set => _fullTitle = value; }
        private string _fullTitle;

        /// <summary>
        /// Wartość danej części raportu
        /// </summary>
        public List<KORP_OS_AnswerDictListElement> Value { get; private set; }

        /// <summary>
        /// Inicjalizacja obektu KORP_OS_AnswerDict
        /// </summary>
        /// <param name="title">Tytuł obsługiwanej części raportu</param>
        public KORP_OS_AnswerDict(string title)
        {
            // Value starts as an empty list and its setter is private, so it is never null;
            // callers fill it through the list itself.
            Title = title;
            Value = new List<KORP_OS_AnswerDictListElement>();
        }
    }
}
