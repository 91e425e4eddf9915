/*
 * Holds one exercise form of a therapy programme as XML attributes, along with a delete command
 * for the view. Every serialized setter except IsUsed goes through SetPropertyWithChanged, so an
 * edit marks the form and its ancestors as changed. The owning skill and programme are found by
 * walking the Parent chain on each read. They are therefore null for a detached form, or for a
 * fresh clone, until it is placed under a skill.
 */
using System;
using System.Windows.Input;
using System.Xml.Serialization;
using KDocuments.BridaZa.Schema.Primitives;
using Prism.Commands;

namespace KDocuments.BridaZa.Schema.DocumentTherapy
{
    /// <summary>
    /// A form of exercise (forma ćwiczenia) under a skill: the exercise, its aids and description,
    /// and the film or picture resource that shows it.
    /// </summary>
    [Serializable]
    public class TherapyProgramFormaCwiczenia : TherapyProgramPrimitive
    {
        private string id;
        private int idIncResult;
        private string cwiczenie;
        private string pomoce;
        private string opis;
        private bool isUsed;
        private string resourceName;
        private string movieShortTitle;
        private string movieDescription;
        private string sourceFileNameOne;
        private bool canDelete;
        /// <summary>
        /// Built once in the constructor; its can-execute check reads Parent and the edit level at
        /// the moment it is asked.
        /// </summary>
        private readonly ICommand btDelete;

        [XmlAttribute("Id")]
        public string Id { get => id; set => SetPropertyWithChanged(ref id, value); }
        [XmlAttribute("IdIncResult")]
        public int IdIncResult { get => idIncResult; set => SetPropertyWithChanged(ref idIncResult, value); }
        [XmlAttribute("Cwiczenie")]
        public string Cwiczenie { get => cwiczenie; set => SetPropertyWithChanged(ref cwiczenie, value); }
        [XmlAttribute("Pomoce")]
        public string Pomoce { get => pomoce; set => SetPropertyWithChanged(ref pomoce, value); }
        [XmlAttribute("Opis")]
        public string Opis { get => opis; set => SetPropertyWithChanged(ref opis, value); }
        /// <summary>Ticked for the forms chosen for a session; not a change of the programme.</summary>
        [XmlAttribute("IsUsed")]
        public bool IsUsed { get => isUsed; set => SetProperty(ref isUsed, value); }
        [XmlAttribute("ResourceName")]
        public string ResourceName { get => resourceName; set => SetPropertyWithChanged(ref resourceName, value); }
        [XmlAttribute("MovieShortTitle")]
        public string MovieShortTitle { get => movieShortTitle; set => SetPropertyWithChanged(ref movieShortTitle, value); }
        [XmlAttribute("MovieDescription")]
        public string MovieDescription { get => movieDescription; set => SetPropertyWithChanged(ref movieDescription, value); }
        /// <summary>The source file of the form's material, as the programme editor's CSV exports name it.</summary>
        [XmlAttribute("SourceFileNameOne")]
        public string SourceFileNameOne { get => sourceFileNameOne; set => SetPropertyWithChanged(ref sourceFileNameOne, value); }

        [XmlIgnore]
        public bool CanDelete { get => canDelete; set => SetProperty(ref canDelete, value); }
        [XmlIgnore]
        public ICommand BtDelete => btDelete;

        [XmlIgnore]
        public TherapyProgramUmiejetnosc ParentUmiejetnosc => FindParent<TherapyProgramUmiejetnosc>();
        [XmlIgnore]
        public DocumentCollection.TherapyCollection TherapyProgram => FindParent<DocumentCollection.TherapyCollection>();

        public TherapyProgramFormaCwiczenia()
        {
            btDelete = new DelegateCommand(BtDeleteExecute, CanBtDeleteExecute);
        }

        /// <summary>
        /// Only Id decides identity, and only Cwiczenie, Pomoce and Opis count as content. Forms
        /// that differ only in the resource, film or source-file fields are reported as the same.
        /// </summary>
        public TherapyCompareResult Compare(TherapyProgramFormaCwiczenia obj)
        {
            if (obj == null || Id != obj.Id)
                return TherapyCompareResult.IsDifferent;
            if (Cwiczenie == obj.Cwiczenie && Pomoce == obj.Pomoce && Opis == obj.Opis)
                return TherapyCompareResult.IsSame;
            return TherapyCompareResult.HasModyfy;
        }

        public TherapyProgramFormaCwiczenia Clone()
        {
            var ret = new TherapyProgramFormaCwiczenia();
            // Parent is excluded so the copy starts detached; AcceptChanged then clears any
            // changed mark left by copying, so the clone starts unchanged.
            CopyPropertiesTo(ret, nameof(Parent));
            ret.AcceptChanged();
            return ret;
        }

        /// <summary>
        /// The skill's list of forms changed: views counting the forms refresh.
        /// </summary>
        public void RefreshCountFormyCwiczen()
        {
            // Raising the change for ParentUmiejetnosc makes bindings that read through it, such
            // as a count of the skill's forms, fetch it again.
            RaisePropertyChanged(nameof(ParentUmiejetnosc));
        }

        private void BtDeleteExecute()
        {
            // With no parent skill the call does nothing.
            ParentUmiejetnosc?.FormyCwiczen.Remove(this);
        }

        private bool CanBtDeleteExecute()
        {
            // Deleting needs an owner and an edit level not below the programme-wide current one.
            // For example, if the current level casts to 2, a form with IsModified 1 cannot be
            // deleted, while one with 2 or 3 can.
            return Parent != null && IsModified >= (int)CurrentModyfied;
        }
    }
}
