/*
 * A skill node in the therapy plan that owns a list of exercise forms and belongs to at most one
 * parent trial. The collection's change handler keeps each form's back-reference in step and marks
 * this node and its parent as changed, and IsChanged itself rises to the parent. Clone copies the
 * node with fresh copies of its forms and no parent. Merge pulls in the forms from another skill
 * that are not already present. The commands give the view delete, add, and a find-and-add action
 * that the owner supplies.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Xml.Serialization;
using DalbeBex.MVVM;

namespace BridaZa.DataGov.PlanTerapii.Structure
{
    [Serializable]
    public class PlanTerapiiUmiejetnosc : PlanTerapiiPrimitive
    {
        String _Id;
        [XmlAttribute("Id")]
        public String Id
        {
            get { return _Id; }
            set { if (String.Equals(_Id, value, StringComparison.Ordinal)) return; _Id = value; IsChanged = true; OnPropertyChanged("Id"); }
        }

        String _Desc;
        [XmlAttribute("Description")]
        public String Description
        {
            get { return _Desc; }
            set { if (String.Equals(_Desc, value, StringComparison.Ordinal)) return; _Desc = value; IsChanged = true; OnPropertyChanged("Description"); }
        }

        ObservableCollection<PlanTerapiiFormaCwiczenia> _FormyCwiczen;
        [XmlElement("Forma")]
        public ObservableCollection<PlanTerapiiFormaCwiczenia> FormyCwiczen
        {
            get { return _FormyCwiczen; }
            set
            {
                if (Equals(_FormyCwiczen, value)) return;
                _FormyCwiczen = value;
                OnPropertyChanged("BtAdd");
                OnPropertyChanged("FormyCwiczen");
            }
        }

        #region XmlKeyword
        public PlanTerapiiUmiejetnosc()
        {
            FormyCwiczen = new ObservableCollection<PlanTerapiiFormaCwiczenia>();
            // Only the collection created here is subscribed. A collection assigned later through
            // the setter gets no handler.
            FormyCwiczen.CollectionChanged += FormyCwiczen_CollectionChanged;
        }

        void FormyCwiczen_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (PlanTerapiiFormaCwiczenia forma in e.NewItems)
                {
                    forma.Parent = this;
                    // This node's level drops to the lowest of its forms: with this node at 3,
                    // adding a form at 1 leaves it at 1, while a form at 5 changes nothing.
                    if (this.IsModified > forma.IsModified) this.IsModified = forma.IsModified;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Object item in e.OldItems) ((PlanTerapiiFormaCwiczenia)item).Parent = null;
            }
            IsChanged = true;
            if (Parent != null) Parent.IsChanged = true;
        }

        public bool Compare(PlanTerapiiUmiejetnosc obj)
        {
            if (obj == null) return false;
            // Compares only Id and Description; forms and levels are ignored.
            if (this.Id != obj.Id) return false;
            if (this.Description != obj.Description) return false;
            return true;
        }
        #endregion XmlKeyword
        #region Parent

        [XmlIgnore]
        public PlanTerapiiProba Parent
        {
            get { return _parent; }
            internal set
            {
                if (_parent == value) return;
                // _parent is cleared before removing from the old parent's list, so a re-entrant
                // attempt to set null hits the equality check and returns.
                if (value == null && _parent != null)
                {
                    var oldParent = _parent;
                    _parent = null;
                    oldParent.Umiejetnosci.Remove(this);
                }
                else if (_parent == null)
                {
                    _parent = value;
                    // A node already marked changed marks its new parent changed; an unchanged
                    // node leaves the parent's flag as it is.
                    _parent.IsChanged |= IsChanged;
                }
                else throw new Exception("Nie można przypisać obiektu do nowej kolejki");

                // Every form's back-reference is assigned again on each change, including after
                // detaching.
                foreach (var item in FormyCwiczen) item.Parent = this;
            }
        }
        PlanTerapiiProba _parent;

        public PlanTerapiiUmiejetnosc Clone()
        {
            PlanTerapiiUmiejetnosc newObj = new PlanTerapiiUmiejetnosc() { Description = this.Description, Id = this.Id, IsModified = this.IsModified, CurrentModyfied = this.CurrentModyfied  };
            foreach (var item in this.FormyCwiczen)
            {
                var newForm = item.Clone();
                newObj.FormyCwiczen.Add(newForm);
            }
            // Setting Id and Description and adding forms all raise IsChanged, so the copy is
            // reset to unchanged at the end.
            newObj.IsChanged = false;
            return newObj;
        }
        #endregion Parent

        bool _IsChanged;
        [XmlIgnore]
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value) return;
                _IsChanged = value;
                OnIsChangedChanged();
                OnPropertyChanged("IsChanged");
            }
        }

        public void OnIsChangedChanged()
        {
            // Only true rises to the parent; clearing IsChanged here never clears the parent's
            // flag.
            if (Parent != null && IsChanged && !Parent.IsChanged) Parent.IsChanged = IsChanged;
        }

        /// <summary>
        /// metoda do łączenia dwóch obiektów, usuwa duplikaty
        /// </summary>
        public bool Merge(PlanTerapiiUmiejetnosc merUmiej)
        {
            bool isChanged = false;

            // i stays fixed at the original last index, so only forms present before the merge are
            // searched, and each missing form goes in just after them. For example, [A,B] merged
            // with [C,D] inserts D and then C at index 2, ending as [A,B,C,D].
            int i = FormyCwiczen.Count - 1;
            for (int j = merUmiej.FormyCwiczen.Count - 1; j >= 0; j--)
            {
                PlanTerapiiFormaCwiczenia fml2 = merUmiej.FormyCwiczen[j];
                bool boolFd = false;
                for (int k = i; k >= 0; k--)
                {
                    PlanTerapiiFormaCwiczenia fml = FormyCwiczen[k];
                    // A form counts as a duplicate only when Id, Cwiczenie and Pomoce all match.
                    if (fml.Id == fml2.Id && fml.Cwiczenie == fml2.Cwiczenie && fml.Pomoce == fml2.Pomoce)
                    {
                        boolFd = true;
                        break;
                    }
                }
                if (!boolFd)
                {
                    // The form leaves its current owner first. When that owner is merUmiej,
                    // counting j downward keeps the remaining indices valid.
                    if (fml2.Parent != null) fml2.Parent.FormyCwiczen.Remove(fml2);
                    FormyCwiczen.Insert(i + 1, fml2);
                }
            }

            return isChanged;
        }

        public void Refresh()
        {
            foreach (var item in FormyCwiczen) item.Refresh();
        }


        #region Command
        public ICommand BtDelete
        {
            get { return new RelayCommand(BtDeleteExecute, CanBtDeleteExecute); }
        }

        public ICommand BtAdd
        {
            get { return new RelayCommand(BtAddFormExecute, CanBtAddExecute); }
        }

        public ICommand BtFindAndAdd
        {
            get { return new RelayCommand(BtFindAndAddExecute, CanBtFindAndAddExecute); }
        }


        void BtDeleteExecute()
        {
            if (Parent == null) return;
            Parent.Umiejetnosci.Remove(this);
        }

        void BtAddFormExecute()
        {
            // A new form takes the current level as its IsModified and copies this node's raw edit
            // flag. The add handler may then lower this node's level to match.
            PlanTerapiiFormaCwiczenia forma = new PlanTerapiiFormaCwiczenia() { IsModified = (int)CurrentModyfied, CanEdit = _canEdit };
            this.FormyCwiczen.Add(forma);
        }

        [XmlIgnore]
        public Action<Object> FindAndAddExecute;
        void BtFindAndAddExecute()
        {
            if (FindAndAddExecute != null) FindAndAddExecute(this);
        }
        #endregion Command

        bool _canDelete;
        [XmlIgnore]
        public bool CanDelete
        {
            get { return _canDelete; }
            set
            {
                if (_canDelete == value) return;
                _canDelete = value;
                this.OnPropertyChanged("CanDelete");
            }
        }

        public bool CanBtDeleteExecute()
        {
            if (Parent == null) return false;
            // Deleting is refused while this node's level is below the current one, the same test
            // CanEdit applies.
            if (IsModified < (int)this.CurrentModyfied) return false;
            return true;
        }
        private bool CanBtAddExecute()
        {
            if (Parent == null) return false;
            return true;
        }

        private bool CanBtFindAndAddExecute()
        {
            if (Parent == null) return false;
            return true;
        }
    }
}
