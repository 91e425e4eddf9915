/*
 * Represents one skill in a therapy program tree. It owns an observable list of exercise forms and
 * keeps each form's Parent pointing at itself as forms are set, added or removed, and changes to
 * that list let new forms lower the skill's IsModified and ask the enclosing proba to refresh its
 * result. Clone copies the skill with fresh form copies and, on request, a childless copy of the
 * parent proba. Merge moves missing forms in from another skill, and CompactData drops duplicate
 * or empty forms. The commands delete the skill from its proba, add a blank form, or hand the
 * skill to an external find-and-add callback.
 */
using DalbeBex.Common;
using Prism.Commands;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;

namespace KDocuments.BridaZa.Schema.DocumentTherapy
{
    [Serializable()]
    public class TherapyProgramUmiejetnosc : TherapyProgramPrimitive
    {
        bool canDelete;
        string id;
        string description;
        System.Collections.ObjectModel.ObservableCollection<TherapyProgramFormaCwiczenia> formyCwiczen;
        ICommand btDelete;
        ICommand btAdd;
        ICommand btFindAndAdd;
        /// <summary>
        /// Set from outside. BtFindAndAdd passes this skill to it, and nothing happens while it is
        /// null.
        /// </summary>
        Action<object> findAndAddExecute;

        [XmlAttribute("Id")]
        public string Id { get => id; set => SetPropertyWithChanged(ref id, value); }
        [XmlAttribute("Description")]
        public string Description { get => description; set => SetPropertyWithChanged(ref description, value); }
        [XmlElement("Forma")]
        public System.Collections.ObjectModel.ObservableCollection<TherapyProgramFormaCwiczenia> FormyCwiczen
        {
            get => formyCwiczen;
            set
            {
                // Old forms are detached and unsubscribed before the swap, so they no longer point
                // at this skill or notify it.
                if (formyCwiczen != null)
                {
                    foreach (var f in formyCwiczen)
                        f.Parent = null;
                    formyCwiczen.CollectionChanged -= FormyCwiczen_CollectionChanged;
                }
                SetPropertyWithChanged(ref formyCwiczen, value);
                // Forms already in the new list are adopted here, because CollectionChanged
                // reports only later additions.
                if (formyCwiczen != null)
                {
                    foreach (var f in formyCwiczen)
                        f.Parent = this;
                    formyCwiczen.CollectionChanged += FormyCwiczen_CollectionChanged;
                }
            }
        }

        [XmlIgnore()]
        public TherapyProgramProba ParentProba => FindParent<TherapyProgramProba>();
        [XmlIgnore()]
        public DocumentCollection.TherapyCollection TherapyProgram => FindParent<DocumentCollection.TherapyCollection>();
        [XmlIgnore()]
        public Action<object> FindAndAddExecute { get => findAndAddExecute; set => SetProperty(ref findAndAddExecute, value); }
        [XmlIgnore()]
        public bool CanDelete { get => canDelete; set => SetProperty(ref canDelete, value); }
        [XmlIgnore()]
        public ICommand BtDelete => btDelete;
        [XmlIgnore()]
        public ICommand BtAdd => btAdd;
        [XmlIgnore()]
        public ICommand BtFindAndAdd => btFindAndAdd;

        public TherapyProgramUmiejetnosc()
        {
            FormyCwiczen = new System.Collections.ObjectModel.ObservableCollection<TherapyProgramFormaCwiczenia>();
            btDelete = new DelegateCommand(BtDeleteExecute, CanBtDeleteExecute);
            btAdd = new DelegateCommand(BtAddFormExecute, CanBtAddExecute);
            btFindAndAdd = new DelegateCommand(BtFindAndAddExecute, CanBtFindAndAddExecute);
        }

        private void FormyCwiczen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (TherapyProgramFormaCwiczenia f in e.NewItems)
                {
                    f.Parent = this;
                    // IsModified keeps the lowest value among itself and the newly added forms. A
                    // skill at 2 that receives a form at 1 drops to 1.
                    if (IsModified > f.IsModified)
                        IsModified = f.IsModified;
                }
            if (e.OldItems != null)
                foreach (var f in e.OldItems)
                    ((TherapyProgramFormaCwiczenia)f).Parent = null;
            // Runs after every change to the list, even when the skill has no proba.
            ParentProba?.RefreshResult();
        }

        public bool Compare(TherapyProgramUmiejetnosc obj)
        {
            return obj != null && Id == obj.Id && Description == obj.Description;
        }

        public TherapyProgramUmiejetnosc Clone()
        {
            return Clone(true, true);
        }

        internal TherapyProgramUmiejetnosc Clone(bool withChildren, bool cloneParent)
        {
            var ret = new TherapyProgramUmiejetnosc();
            // Parent and FormyCwiczen are named to be left out, so the clone does not share the
            // parent link or the list; a new list is set on the next line.
            this.CopyPropertiesTo(ret, new string[] { nameof(Parent), nameof(FormyCwiczen) });
            ret.FormyCwiczen = new System.Collections.ObjectModel.ObservableCollection<TherapyProgramFormaCwiczenia>();
            // With cloneParent, the clone is added to a copy of ParentProba made with withChildren
            // false.
            if (cloneParent && Parent != null)
                ParentProba.Clone(false, cloneParent).Umiejetnosci.Add(ret);
            // Form copies are added one by one, so each passes through CollectionChanged and gets
            // the clone as its Parent.
            if (withChildren)
                foreach (var f in FormyCwiczen)
                {
                    var elem = f.Clone();
                    ret.FormyCwiczen.Add(elem);
                }
            ret.AcceptChanged();
            return ret;
        }

        public bool Merge(TherapyProgramUmiejetnosc merUmiej)
        {
            bool ret = false;
            // index marks the last original form. Only forms up to it are checked for duplicates,
            // and new forms are inserted just after it.
            var index = FormyCwiczen.Count - 1;
            // Walking backwards keeps merged forms in their source order. With two own forms and
            // incoming A then B, B goes to position 2 and A is then inserted before it, giving
            // own, own, A, B. It also keeps the indices still to visit valid when a form is
            // removed from merUmiej's list.
            for (var j = merUmiej.FormyCwiczen.Count - 1; j >= 0; j--)
            {
                var mForma = merUmiej.FormyCwiczen[j];
                bool already = false;
                for (var i = index; i >= 0; i--)
                {
                    var fc = FormyCwiczen[i];
                    // A form counts as already present when Id, Cwiczenie and Pomoce all match.
                    if (fc.Id == mForma.Id && fc.Cwiczenie == mForma.Cwiczenie && fc.Pomoce == mForma.Pomoce)
                    {
                        already = true;
                        break;
                    }
                }
                if (!already)
                {
                    // The form is taken out of its current skill first so it does not sit in two
                    // lists. The insert then sets its Parent to this skill through
                    // CollectionChanged.
                    if (mForma.ParentUmiejetnosc != null)
                        mForma.ParentUmiejetnosc.FormyCwiczen.Remove(mForma);
                    FormyCwiczen.Insert(index + 1, mForma);
                }
            }
            return ret;
        }

        public void CompactData()
        {
            // Walking from the end keeps unvisited indices stable under removal. Of two forms with
            // equal Cwiczenie and Opis, the later one is removed first, so the earlier one
            // survives. Forms with a blank Cwiczenie are removed regardless.
            for (var i = FormyCwiczen.Count - 1; i >= 0; i--)
            {
                var elem = FormyCwiczen[i];
                if (FormyCwiczen.FirstOrDefault(x => x.Cwiczenie == elem.Cwiczenie && x.Opis == elem.Opis && x != elem) != null
                    || string.IsNullOrWhiteSpace(elem.Cwiczenie))
                    FormyCwiczen.Remove(elem);
            }
        }

        public void Refresh()
        {
            foreach (var f in FormyCwiczen)
                f.RefreshCountFormyCwiczen();
        }

        void BtDeleteExecute()
        {
            ParentProba?.Umiejetnosci?.Remove(this);
        }

        void BtAddFormExecute()
        {
            // A new form takes the current modification level and the edit permission. Adding it
            // fires CollectionChanged, which sets its Parent.
            var elem = new TherapyProgramFormaCwiczenia { IsModified = (int)CurrentModyfied, CanEdit = CanEdit };
            FormyCwiczen.Add(elem);
        }

        void BtFindAndAddExecute()
        {
            FindAndAddExecute?.Invoke(this);
        }

        public bool CanBtDeleteExecute()
        {
            // Deleting needs a parent and an IsModified at or above the current modification
            // level.
            return Parent != null && IsModified >= (int)CurrentModyfied;
        }

        bool CanBtAddExecute()
        {
            return Parent != null;
        }

        bool CanBtFindAndAddExecute()
        {
            return Parent != null;
        }
    }
}
