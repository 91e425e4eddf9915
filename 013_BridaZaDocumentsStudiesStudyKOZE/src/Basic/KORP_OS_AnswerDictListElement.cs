namespace BridaZa.Documents.Studies.StudyKOZE.Basic
{
    /// <summary>
    /// Obiekty listy elementów raportu
    /// </summary>
    public class KORP_OS_AnswerDictListElement
    {
        /// <summary>
        /// Temat badania
        /// </summary>
        public string Topic { get; set; }

        /// <summary>
        /// Opis badania
        /// </summary>
        public string Desctription { get; set; }

        /// <summary>
        /// Inicjalizacja obektu KORP_OS_AnswerDictListElement
        /// </summary>
        /// <param name="topic">Temat badania</param>
        /// <param name="description">Opis badania</param>
        public KORP_OS_AnswerDictListElement(string topic, string description = "")
        {
            Topic = topic;
            // Description defaults to an empty string, so an entry built from a topic alone still
            // has a non-null description.
            Desctription = description;
        }
    }
}
