using System;
using System.Linq;
using System.Xml.Serialization;
using PoziomyWiekowe = BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;
using System.Data;

namespace BridaZa.DataGov.KORP.Structure
{
    /// <summary>
    ///  Próba nabytej umiejętności - KORP-A
    /// </summary>
    [Serializable]
    public class KorpAbilityAttempt 
    {
        #region Atrybuty klasy

        /// <summary>
        ///  Identyfikator grupy, do której należy umiejętność
        ///  <para>Wartość domyślna: -1</para>
        /// </summary>
        [XmlAttribute("grId")]
        public Int32 IdGroup { get; set; } = -1;

        /// <summary>
        ///  Identyfikator kategorii umiejętności
        /// </summary>
        [XmlAttribute("catId")]
        public Int32 CategoryId { get; set; }

        /// <summary>
        ///  Numer pozycji umiejętności
        /// </summary>
        [XmlAttribute("pos")]
        public string ElemPosition { get; set; }

        /// <summary>
        ///  Podpunkt umiejętności (próba)
        ///  <para>jeden znak: {1, 2, 3}</para>
        /// </summary>
        [XmlAttribute("attempt")]
        public string Attempt { get; set; }

        /// <summary>
        ///  Typ podpunktu (grupy) (próby): {t, r, o}
        /// </summary>
        [XmlAttribute("attemptType")]
        public string AttemptType { get; set; }

        /// <summary>
        ///  Opis umiejętności (próby)
        /// </summary>
        [XmlAttribute("description")]
        public string Description { get; set; }

        /// <summary>
        ///  Sposób wykonania próby umiejętności
        /// </summary>
        [XmlAttribute("perform")]
        public string Perform { get; set; }

        /// <summary>
        ///  Skala
        /// </summary>
        [XmlAttribute("rating")]
        public string Rating { get; set; }

        /// <summary>
        ///  Materiały i warunki wykonania próby umiejętności
        ///  <para>(dawniej -> pomoce)</para>
        /// </summary>
        [XmlAttribute("tools")]
        public string Tools { get; set; }

        /// <summary>
        ///  Pozycja dziecka (kwadrat HA)
        /// </summary>
        [XmlAttribute("position")]
        public string StudyPosition { get; set; }
        #endregion
        #region Atrybuty ignorowane
        /// <summary>
        ///  Etap nabytej umiejętności (obiekt nadrzędny)
        /// </summary>
        [XmlIgnore]
        public KorpAbility Parent { get; internal set; }

        /// <summary>
        /// Not part of the XML; it is set inside the assembly.
        /// </summary>
        [XmlIgnore]
        public DataRowView DataRowD { get; internal set; }

        #endregion

        #region Metody
        /// <summary>
        /// Finds the attempt with the same group in the stage one age level lower within the same
        /// sfera. Returns null when the parents are missing, when there is no such stage, or when
        /// no attempt matches the group.
        /// </summary>
        public static KorpAbilityAttempt GetYoungerAttempt(KorpAbilityAttempt attempt)
        {
            if (attempt.Parent != null && attempt.Parent.Parent != null)
            {
                // znajduje odpowiednie etapy
               KorpAbility usedAbility = attempt.Parent.Parent.Ability.FirstOrDefault((x) => x.Age == PoziomyWiekowe.PoziomWiekowyKORP.GetPoziomIncreased(attempt.Parent.Age, -1));
               if (usedAbility == null)
                   return null;

                foreach (KorpAbilityAttempt singleAttempt in usedAbility.Attempts)
                {
                    if (singleAttempt.IdGroup == attempt.IdGroup)
                        return singleAttempt;
                }
            }

            return null;
        }
        #endregion
    }    
}
