using System.Collections.Generic;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Basic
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
