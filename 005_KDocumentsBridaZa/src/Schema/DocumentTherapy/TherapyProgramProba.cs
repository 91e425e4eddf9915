/*
 * Models one attempt of a therapy programme, which owns a list of skills and keeps their Parent
 * pointing at itself through the collection setter and the CollectionChanged handler. Any add or
 * remove marks the attempt and its ancestors as changed. Clone copies an attempt alone, or
 * together with a detached copy of its goal. Merge pulls skills from another attempt into this one
 * and CompactData folds duplicate skills; both hand the per-skill work to the skills' own Merge
 * and CompactData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Serialization;
using KDocuments.BridaZa.Schema.Primitives;

namespace KDocuments.BridaZa.Schema.DocumentTherapy
{
    /// <summary>
    /// One attempt (próba) inside a specific goal. It owns its skills and keeps their Parent
    /// pointing back at it.
    /// </summary>
    [Serializable]
    public class TherapyProgramProba : TherapyProgramPrimitive
    {
        private int id;
        private string attempt;
        private string attemptType;
        private string description;
        private string comment;
        private bool isDisabled;
        private ObservableCollection<TherapyProgramUmiejetnosc> umiejetnosci;

        [XmlAttribute("Id")]
        public int Id { get => id; set => SetPropertyWithChanged(ref id, value); }
        [XmlAttribute("Attempt")]
        public string Attempt { get => attempt; set => SetPropertyWithChanged(ref attempt, value); }
        [XmlAttribute("AttemptType")]
        public string AttemptType { get => attemptType; set => SetPropertyWithChanged(ref attemptType, value); }
        [XmlAttribute("Description")]
        public string Description { get => description; set => SetPropertyWithChanged(ref description, value); }
        [XmlAttribute("Comment")]
        public string Comment { get => comment; set => SetPropertyWithChanged(ref comment, value); }
        [XmlIgnore]
        public bool IsDisabled { get => isDisabled; set => SetProperty(ref isDisabled, value); }

        [XmlElement("Umiejetnosc")]
        public ObservableCollection<TherapyProgramUmiejetnosc> Umiejetnosci
        {
            get => umiejetnosci;
            set
            {
                // The old collection's skills are detached and its handler is removed before the
                // swap, so edits to a collection no longer held cannot reparent skills or mark
                // this attempt changed.
                if (umiejetnosci != null)
                {
                    foreach (var item in umiejetnosci)
                        item.Parent = null;
                    umiejetnosci.CollectionChanged -= Umiejetnosci_CollectionChanged;
                }
                SetPropertyWithChanged(ref umiejetnosci, value);
                if (umiejetnosci != null)
                {
                    foreach (var item in umiejetnosci)
                        item.Parent = this;
                    umiejetnosci.CollectionChanged += Umiejetnosci_CollectionChanged;
                }
            }
        }

        [XmlIgnore]
        public TherapyProgramCelSzczegolowy ParentCelSzczegolowy => FindParent<TherapyProgramCelSzczegolowy>();

        [XmlIgnore]
        public DocumentCollection.TherapyCollection TherapyProgram => FindParent<DocumentCollection.TherapyCollection>();

        public TherapyProgramProba()
        {
            Umiejetnosci = new ObservableCollection<TherapyProgramUmiejetnosc>();
        }

        public override IEnumerable<SchemaElementChanged> GetChildren()
        {
            return Umiejetnosci;
        }

        private void Umiejetnosci_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (TherapyProgramUmiejetnosc item in e.NewItems)
                    item.Parent = this;
            if (e.OldItems != null)
                foreach (TherapyProgramUmiejetnosc item in e.OldItems)
                    item.Parent = null;
            SetIsChanged();
        }

        public bool Compare(TherapyProgramProba obj)
        {
            // Only Id, Attempt and AttemptType count; Description, Comment and the skills are not
            // compared.
            return obj != null && Id == obj.Id && Attempt == obj.Attempt && AttemptType == obj.AttemptType;
        }

        public TherapyProgramProba Clone()
        {
            return Clone(true, true);
        }

        /// <summary>
        /// With cloneParent, a copy of the owning specific goal (without its other attempts) is
        /// built and the clone attached to it; skills are cloned without parents under the clone.
        /// </summary>
        internal TherapyProgramProba Clone(bool withChildren, bool cloneParent)
        {
            var ret = new TherapyProgramProba();
            // Parent and Umiejetnosci are left out so the clone never shares the source's
            // collection; it gets its own empty one instead.
            CopyPropertiesTo(ret, nameof(Parent), nameof(Umiejetnosci));
            ret.Umiejetnosci = new ObservableCollection<TherapyProgramUmiejetnosc>();

            if (cloneParent && Parent != null)
                ParentCelSzczegolowy.Clone(false, cloneParent).Proba.Add(ret);

            if (withChildren)
                foreach (var umiejetnosc in Umiejetnosci)
                    ret.Umiejetnosci.Add(umiejetnosc.Clone(true, false));
            // Adding skills marked ret changed; accepting here clears ret and, through
            // OnIsChanged, all of its children.
            ret.AcceptChanged();
            return ret;
        }

        /// <summary>
        /// Merges skills matched by Id (skills without an Id also by Description); unmatched skills
        /// are moved out of merProba into this attempt. True when a matched skill changed.
        /// </summary>
        public bool Merge(TherapyProgramProba merProba, bool canUpdate = false)
        {
            var ret = false;
            // Walks merProba backwards because unmatched skills are removed from it inside the
            // loop.
            for (var i = merProba.Umiejetnosci.Count - 1; i >= 0; i--)
            {
                var merUmiej = merProba.Umiejetnosci[i];
                var found = false;
                foreach (var umiej in Umiejetnosci)
                {
                    // A skill matches when both Ids are equal and set, or when both are null and
                    // the Descriptions agree. For example, Id null with Description "x" matches
                    // only another null-Id skill described "x".
                    if (umiej.Id != merUmiej.Id || (umiej.Id == null && umiej.Description != merUmiej.Description))
                        continue;
                    // Merge is called first so it still runs once ret is already true. The loop
                    // does not stop at the first match, so every matching skill here receives
                    // merUmiej.
                    ret = umiej.Merge(merUmiej) || ret;
                    if (canUpdate && umiej.Description != merUmiej.Description)
                    {
                        umiej.Description = merUmiej.Description;
                        ret = true;
                    }
                    found = true;
                }
                if (!found)
                {
                    // Removing before adding matters: removal runs merProba's handler, which sets
                    // Parent to null, and the add then sets Parent to this attempt.
                    merProba.Umiejetnosci.Remove(merUmiej);
                    Umiejetnosci.Add(merUmiej);
                }
            }
            return ret;
        }

        /// <summary>
        /// Folds skills with the same Id and Description into one and compacts each skill's forms.
        /// </summary>
        public void CompactData()
        {
            for (var i = Umiejetnosci.Count - 1; i >= 0; i--)
            {
                var elem = Umiejetnosci[i];
                // Any match lies below i, because every skill left above i found no match when it
                // was visited, elem included. Removing elem therefore leaves the indices still to
                // visit intact.
                var mer = Umiejetnosci.FirstOrDefault(x => x.Id == elem.Id && x.Description == elem.Description && x != elem);
                if (mer != null)
                {
                    mer.Merge(elem);
                    Umiejetnosci.Remove(elem);
                    elem = mer;
                }
                // When elem was folded into mer, this compacts mer, which the loop visits again
                // later.
                elem.CompactData();
            }
        }

        /// <summary>
        /// Called when the forms of a skill change, so views of the attempt's skills update.
        /// </summary>
        public void RefreshResult()
        {
            // Makes bindings re-read the collection even though the instance is unchanged.
            RaisePropertyChanged(nameof(Umiejetnosci));
        }

        public void Refresh()
        {
            foreach (var umiejetnosc in Umiejetnosci)
                umiejetnosc.Refresh();
        }
    }
}
