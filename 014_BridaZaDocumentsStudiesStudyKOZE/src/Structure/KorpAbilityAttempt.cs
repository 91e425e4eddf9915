/*
 * Holds one attempt record as flat XML attributes for XmlSerializer: the group, category and
 * position it belongs to, the attempt and its type, description, how it was performed, its rating,
 * tools, study position and attention note.
 */
using System.Xml.Serialization;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Structure
{
    [System.Serializable]
    public class KorpAbilityAttempt
    {
        /// <summary>
        /// Defaults to -1 when the grId attribute is absent on deserialization.
        /// </summary>
        [XmlAttribute("grId")]
        public int IdGroup { get; set; } = -1;

        [XmlAttribute("catId")]
        public int CategoryId { get; set; }

        [XmlAttribute("pos")]
        public string ElemPosition { get; set; }

        [XmlAttribute("attempt")]
        public string Attempt { get; set; }

        [XmlAttribute("attemptType")]
        public string AttemptType { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("perform")]
        public string Perform { get; set; }

        [XmlAttribute("rating")]
        public string Rating { get; set; }

        [XmlAttribute("tools")]
        public string Tools { get; set; }

        [XmlAttribute("position")]
        public string StudyPosition { get; set; }

        [XmlAttribute("attention")]
        public string Attention { get; set; }
    }
}
