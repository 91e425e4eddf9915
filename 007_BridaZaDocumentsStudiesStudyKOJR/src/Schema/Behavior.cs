/*
 * Models one answerable item of a sphere schema, read from XML attributes, with child items nested
 * to any depth. The answer is a single character in ResultValue plus optional free text in
 * ExtraFieldValue. Both raise PropertyChanged, and ResultValue also raises ResultValueChanged.
 * GetResults and SetResult walk the item and its children depth-first to copy answers into and out
 * of a shared string dictionary keyed by Id. GetSummary appends lines for items answered '+', and
 * NeedCompleteSphere reports unanswered abnormal leaves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BridaZa.Documents.Studies.StudyKOJR.Schema
{
    public class Behavior : INotifyPropertyChanged
    {
        public const string TYPE_NORMAL = "Normal";
        public const string TYPE_ABNORMAL = "Abnormal";

        #region Pola i właściwości XMl

        [XmlAttribute]
        public string Id { get; set; }
        [XmlAttribute]
        public string Title { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
        [XmlAttribute]
        public string Spacer { get; set; }
        [XmlAttribute]
        public string ExtraField { get; set; }
        [XmlAttribute]
        public string No { get; set; }
        [XmlElement("Behavior")]
        public List<Behavior> Behaviors { get; set; }

        #region Properties

        [XmlIgnore]
        public bool IsSpacer
        {
            get
            {
                // Spacer and ExtraField are string attributes: "true" in any casing counts as
                // true, and a missing attribute counts as false.
                return Spacer != null && Spacer.ToUpper() == "TRUE";
            }
        }

        [XmlIgnore]
        public bool HasExtraField
        {
            get
            {
                return ExtraField != null && ExtraField.ToUpper() == "TRUE";
            }
        }

        [XmlIgnore]
        private string extraFieldValue;
        [XmlIgnore]
        public string ExtraFieldValue
        {
            get { return extraFieldValue; }
            set
            {
                extraFieldValue = value;
                OnPropertyChanged("ExtraFieldValue");
            }
        }

        /// <summary>
        /// Dictionary key for the extra text: Id "B3" gives "B3Extra". It must not clash with any
        /// other Id written to the same dictionary.
        /// </summary>
        [XmlIgnore]
        public string IdExtraField { get { return Id + "Extra"; } }

        [XmlIgnore]
        private char? resultValue;
        [XmlIgnore]
        public char? ResultValue
        {
            get { return resultValue; }
            set
            {
                resultValue = value;
                OnPropertyChanged("ResultValue");
                OnResultValueChanged(new EventArgs());
            }
        }

        #endregion Properties

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event EventHandler ResultValueChanged;
        private void OnResultValueChanged(EventArgs e)
        {
            ResultValueChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion Pola i właściwości XMl

        #region Methods

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so every Id and IdExtraField written into one
        /// dictionary must be unique. An unanswered item is stored as an empty string, because a
        /// null char? converts to an empty string.
        /// </summary>
        public void GetResults(Dictionary<string, string> results)
        {
            results.Add(Id, ResultValue.ToString());

            if (HasExtraField)
                results.Add(IdExtraField, ExtraFieldValue);

            if (Behaviors != null && Behaviors.Count > 0)
            {
                foreach (var item in Behaviors)
                    item.GetResults(results);
            }
        }

        public void SetResult(Dictionary<string, string> results)
        {
            if (results != null)
            {
                if (results.ContainsKey(Id))
                    ResultValue = string.IsNullOrEmpty(results[Id]) ? '\0' : results[Id][0];

                if (results.ContainsKey(IdExtraField))
                    ExtraFieldValue = results[IdExtraField];
            }

            // Children are visited even when results is null; each then skips its own lookups.
            if (Behaviors != null && Behaviors.Count > 0)
            {
                foreach (var item in Behaviors)
                    item.SetResult(results);
            }
        }

        /// <summary>
        /// Appends one "\n- " line per matching item: parent title, own title and any extra text,
        /// so parent "Walks", title "alone", extra "10 m" gives "\n- Walks alone 10 m". Only the
        /// direct parent's title appears, because each call passes itself as the parent to its
        /// children. Normal items answered '+' count for the first two summary kinds, and abnormal
        /// items answered '+' count for IncorrectRegions.
        /// </summary>
        public void GetSummary(Cards.CardP.SummaryFieldTypeEnum fieldType, ref string text, Behavior behaviorParent = null)
        {
            string fieldTextToAdd = "\n- " + ((behaviorParent == null) ? "" : behaviorParent.Title + " ") + Title + ((HasExtraField) ? (" " + ExtraFieldValue) : "");

            if (fieldType == Cards.CardP.SummaryFieldTypeEnum.FunctionalDificiencies && Type == TYPE_NORMAL)
            {
                if (ResultValue.Equals('+'))
                    text += fieldTextToAdd;
            }

            if (fieldType == Cards.CardP.SummaryFieldTypeEnum.IncorrectRegionsWithCorrectBehaviors && Type == TYPE_NORMAL)
            {
                if (ResultValue.Equals('+'))
                {
                    text += fieldTextToAdd;
                }
            }

            if (fieldType == Cards.CardP.SummaryFieldTypeEnum.IncorrectRegions && Type == TYPE_ABNORMAL)
            {
                if (ResultValue.Equals('+'))
                {
                    text += fieldTextToAdd;
                }
            }

            if (Behaviors != null && Behaviors.Count > 0)
            {
                foreach (var item in Behaviors)
                    item.GetSummary(fieldType, ref text, this);
            }

        }

        /// <summary>
        /// True only for a non-spacer abnormal leaf whose answer is missing, '\0' or a space;
        /// children are not examined here.
        /// </summary>
        public bool NeedCompleteSphere()
        {
            if (Type == TYPE_ABNORMAL && !this.IsSpacer)
            {
                if (Behaviors == null || Behaviors.Count == 0)//czyli na esencji
                {
                    if (!this.ResultValue.HasValue || this.ResultValue.Equals('\0') || this.ResultValue.Equals(' '))
                        return true;
                }
            }
            return false;
        }
        #endregion Methods
    }
}
