/*
 * Base class for the therapy-plan tree nodes, holding editing state that it pushes down to child
 * nodes. CanEdit combines a local flag with a comparison of IsModified against CurrentModyfied, so
 * a node can have the flag set yet still be locked at the current level. Setting the flag or
 * IsModified passes it to the child collection of node kinds that have one. Setting
 * CurrentModyfied walks the whole hierarchy from the plan down to the exercise forms. Each change
 * raises PropertyChanged for the dependent names so bindings re-read them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BridaZa.DataGov.PlanTerapii.Structure
{
    [Serializable]
    public class PlanTerapiiPrimitive : INotifyPropertyChanged
    {

        #region IsModified setup


        int mIsModified;
        [XmlAttribute("IsModified")]
        public int IsModified
        {
            get { return mIsModified; }
            set
            {
                // The early return stops repeated notifications and child updates when the value
                // does not change.
                if (mIsModified == value) return;
                mIsModified = value;
                // A new level can change CanEdit, so the flag is passed to the children again and
                // both dependent properties are announced.
                OnCanEditChanged();
                OnPropertyChanged("CanEdit");
                OnPropertyChanged("CanAdd");
                OnPropertyChanged("IsModified");
            }
        }

        static bool shwoInConsole = false;
        internal bool _canEdit = false;
        [XmlIgnore]
        public bool CanEdit
        {
            get
            {
                if (shwoInConsole) DebugConsoleWrite("getCanEdit");
                // True only when the flag is set and this node's level is not below the current
                // one. For example, IsModified 1 with CurrentModyfied at 2 gives false even when
                // _canEdit is true.
                return _canEdit && !(IsModified < (int)this.CurrentModyfied);
            }
            set
            {
                if (_canEdit == value) return;
                if (shwoInConsole) Console.WriteLine(ToString() + " -> SetCanEdit: " + _canEdit + "  " + value);
                _canEdit = value;

                OnPropertyChanged("CanAdd");
                OnCanEditChanged();
                OnPropertyChanged("CanEdit");
            }
        }

        void DebugConsoleWrite(String ident)
        {
            String txt = "";
            if (this is PlanTerapiiProba) txt = ((PlanTerapiiProba)this).Description;
            else if (this is PlanTerapiiUmiejetnosc) txt = ((PlanTerapiiUmiejetnosc)this).Description;
            else if (this is PlanTerapiiFormaCwiczenia) txt = ((PlanTerapiiFormaCwiczenia)this).Cwiczenie;
            if (shwoInConsole) Console.WriteLine(ToString() + " -> " + ident + ": " + _canEdit + "  " + IsModified + "  " + (int)this.CurrentModyfied + Environment.NewLine + "     " + txt);
        }

        void OnCanEditChanged()
        {
            Object ObjToChanged = null;
            if (this is PlanTerapiiProba) ObjToChanged = ((PlanTerapiiProba)this).Umiejetnosci;
            else if (this is PlanTerapiiUmiejetnosc) ObjToChanged = ((PlanTerapiiUmiejetnosc)this).FormyCwiczen;

            // Only Proba and Umiejetnosc nodes supply a child collection here, and other kinds
            // stop. Each child's own setter carries the flag one level further down.
            if (ObjToChanged == null || ObjToChanged is ICollection == false) return;

            foreach (Object obj in ((IEnumerable)ObjToChanged))
            {
                ((PlanTerapiiPrimitive)obj).CanEdit = _canEdit;
            }
        }


        public bool CanAdd
        {
            // Unlike CanEdit, this ignores the modification level.
            get { return _canEdit; }
        }

        PtModyfiedType mCurrentModyfied;
        [XmlIgnore]
        public PtModyfiedType CurrentModyfied
        {
            get { return mCurrentModyfied; }
            set
            {
                // There is no equality check, so every assignment cascades through the whole
                // subtree again, even with the same value.
                mCurrentModyfied = value;
                OnCanEditChanged();
                OnPropertyChanged("CanEdit");
                OnPropertyChanged("CanAdd");
                OnCurrentModyfiedChanged();
                OnPropertyChanged("CurrentModyfied");
            }
        }

        void OnCurrentModyfiedChanged()
        {
            Object ObjToChanged = null;
            if (this is PlanTerapii) ObjToChanged = ((PlanTerapii)this).CeleOgolne;
            else if (this is PlanTerapiiCelOgolny) ObjToChanged = ((PlanTerapiiCelOgolny)this).CeleSzczegolowe;
            else if (this is PlanTerapiiCelSzczegolowy) ObjToChanged = ((PlanTerapiiCelSzczegolowy)this).Proba;
            else if (this is PlanTerapiiProba) ObjToChanged = ((PlanTerapiiProba)this).Umiejetnosci;
            else if (this is PlanTerapiiUmiejetnosc) ObjToChanged = ((PlanTerapiiUmiejetnosc)this).FormyCwiczen;
            else if (this is PlanTerapiiFormaCwiczenia) ObjToChanged = null;
            else throw new Exception("Typ " + ToString() + " nie jest obsługiwany przez PlanTerapiiPrimitive.");

            if (ObjToChanged == null || ObjToChanged is ICollection == false) return;

            foreach (Object obj in ((IEnumerable)ObjToChanged))
            {
                ((PlanTerapiiPrimitive)obj).CurrentModyfied = this.CurrentModyfied;
            }
        }

        #endregion IsModified setup


        /// <summary>
        /// Keeps handlers out of binary serialization of the node.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged ;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
