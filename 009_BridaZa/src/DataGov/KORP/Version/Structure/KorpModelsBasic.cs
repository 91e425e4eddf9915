/*
 * Model classes whose properties map to XML attributes, with Parent and DataRowD kept out of XML.
 * GetYoungerAttempt goes up two parent links from an attempt. It picks the ability one age level
 * lower using PoziomWiekowyKORP and returns that ability's attempt in the same group.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;

namespace BridaZa.DataGov.KORP.Version.Structure
{
    [Serializable]
    public class Group
    {
        [XmlAttribute("id")]
        public int id { get; set; }

        [XmlAttribute("title")]
        public string title { get; set; }
    }

    [Serializable]
    public class KorpAbilityAttempt
    {
        #region Properties
        //category id wraca do grupy o podanym w tym pliku id
        [XmlAttribute("catId")]
        public int CategoryId { get; set; }

        /// <summary>
        /// This defaults to -1 when the grId attribute is absent. GetYoungerAttempt matches
        /// attempts on this value, so two attempts both left at -1 count as the same group.
        /// </summary>
        [XmlAttribute("grId")]
        public int IdGroup { get; set; } = -1;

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
        #endregion

        #region Internal Properties
        /// <summary>
        /// Only code in this assembly can link an attempt to its ability. GetYoungerAttempt returns
        /// null unless both this link and the ability's own Parent are set.
        /// </summary>
        [XmlIgnore]
        public KorpAbility Parent { get; internal set; }

        [XmlIgnore]
        public DataRowView DataRowD { get; internal set; } = null;
        #endregion

        #region Static Methods
        public static KorpAbilityAttempt GetYoungerAttempt(KorpAbilityAttempt attempt)
        {
            if (attempt.Parent == null || attempt.Parent.Parent == null) { return null; }

            // GetPoziomIncreased with -1 gives the next younger key; for example, MSC_6_8 gives
            // MSC_3_5. From MSC_1_2 it gives an empty string, so the lookup then matches only an
            // ability whose Age equals that empty string.
            var ability = attempt.Parent.Parent.Ability.FirstOrDefault(x => x.Age == PoziomWiekowyKORP.GetPoziomIncreased(attempt.Parent.Age, -1));
            if (ability == null) { return null; }

            // The first attempt in list order with an equal IdGroup wins, and later ones with the
            // same IdGroup are ignored.
            foreach (var newAttempt in ability.Attempts)
            {
                if (newAttempt.IdGroup == attempt.IdGroup)
                {
                    return newAttempt;
                }
            }

            return null;
        }
        #endregion
    }

    [Serializable]
    public class KorpCategory
    {
        [XmlAttribute("catId")]
        public int catId { get; set; }

        [XmlAttribute("grId")]
        public int grId { get; set; } = -1;

        [XmlAttribute("title")]
        public string title { get; set; } //category title
    }
}
