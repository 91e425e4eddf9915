/*
 * Models one general goal of a therapy plan: its identifying texts, a list of detailed goals and a
 * link to the owning plan. Adding a detailed goal sets its Parent to this goal and marks both this
 * goal and its plan changed, while the IsChanged setter pushes only true values upward. Merge
 * folds a goal from another plan into this one. When the goal is attached to a plan, the Parent
 * setter copies that plan's Dictionary and refreshes every detailed goal.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using BridaZa.DataGov.PlanTerapii.Structure.XmlStructDict;

namespace BridaZa.DataGov.PlanTerapii.Structure
{
    [Serializable]
    public class PlanTerapiiCelOgolny : PlanTerapiiPrimitive
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public PlanTerapiiCelOgolny()
        {
            // The handler is bound to this collection instance; assigning a new list to the public
            // field leaves the new list without Parent tracking.
            CeleSzczegolowe = new ObservableCollection<PlanTerapiiCelSzczegolowy>();
            CeleSzczegolowe.CollectionChanged += CeleSzczegolowe_CollectionChanged;
        }

        String id;
        /// <summary>
        /// Id celu ogólnego
        /// </summary>
        [XmlAttribute("Id")]
        public String Id
        {
            get { return id; }
            set
            {
                if (String.Equals(id, value, StringComparison.Ordinal))
                    return;
                id = value;
                IsChanged = true;
                OnPropertyChanged("Id");
            }
        }

        String title;
        /// <summary>
        /// Tytuł celu ogólnego
        /// </summary>
        [XmlAttribute("Title")]
        public String Title
        {
            get { return title; }
            set
            {
                if (String.Equals(title, value, StringComparison.Ordinal))
                    return;
                title = value;
                IsChanged = true;
                OnPropertyChanged("Title");
            }
        }

        String subTitle;
        /// <summary>
        /// Podtytuł celu ogólnego
        /// </summary>
        [XmlAttribute("SubTitle")]
        public String SubTitle
        {
            get { return subTitle; }
            set
            {
                if (String.Equals(subTitle, value, StringComparison.Ordinal))
                    return;
                subTitle = value;
                IsChanged = true;
                OnPropertyChanged("SubTitle");
            }
        }

        String zalecane;
        /// <summary>
        /// Zalecane formy działania (informacje prezentowane użytkownikowi)
        /// </summary>
        [XmlAttribute("Zalecane")]
        public String Zalecane
        {
            get { return zalecane; }
            set
            {
                if (String.Equals(zalecane, value, StringComparison.Ordinal))
                    return;
                zalecane = value;
                IsChanged = true;
                OnPropertyChanged("Zalecane");
            }
        }

        /// <summary>
        /// Przechowuje cele szczegółowe
        /// </summary>
        [XmlElement("CelSzczegolowy")]
        public ObservableCollection<PlanTerapiiCelSzczegolowy> CeleSzczegolowe;

        /// <summary>
        /// Zdarzenie -> przechowuje w obiektach pod-cele informację o ich rodztiu
        /// </summary>
        void CeleSzczegolowe_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (var newItem in e.NewItems)
                    ((PlanTerapiiCelSzczegolowy)newItem).Parent = this;
            if (e.OldItems != null)
                foreach (var oldItem in e.OldItems)
                    ((PlanTerapiiCelSzczegolowy)oldItem).Parent = null;
            IsChanged = true;
            if (Parent != null)
                Parent.IsChanged = true;
        }

        /// <summary>
        /// Porównuje cel ogólny na parametry podstawowe 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Boolean Compare(PlanTerapiiCelOgolny obj)
        {
            // Unlike the matching in Merge and UpdateProba, this comparison also requires equal
            // Zalecane. A null argument gives false.
            return  (obj != null) 
                        && (this.Id == obj.Id) 
                        && (this.SubTitle == obj.SubTitle) 
                        && (this.Title == obj.Title) 
                        && (this.Zalecane == obj.Zalecane);
        }

        /// <summary>
        /// Merguje dwa cele ogólne - ten jest bazowy
        /// </summary>
        public bool Merge(PlanTerapiiCelOgolny merCel, bool canUpdate = false)
        {
            Boolean updated = false;

            // Iterates backwards because unmatched detailed goals are removed from merCel during
            // the loop.
            for (int i = merCel.CeleSzczegolowe.Count - 1; i >= 0; i--)
            {
                PlanTerapiiCelSzczegolowy szczegolowyMer = merCel.CeleSzczegolowe[i];
                bool jest = false;
                for (int j = 0; j < CeleSzczegolowe.Count; j++)
                {
                    PlanTerapiiCelSzczegolowy szglowy = CeleSzczegolowe[j];
                    // Detailed goals match by Id and IdCat. The inner loop doesn't stop at the
                    // first hit, so every local detailed goal with that pair is merged.
                    if ((szglowy.Id == szczegolowyMer.Id) && (szglowy.IdCat == szczegolowyMer.IdCat))
                    {
                        // The nested Merge runs for every matched goal, even once updated is true.
                        updated = szglowy.Merge(szczegolowyMer, canUpdate) || updated;
                        // When allowed, the incoming age group replaces the local one. Since IdCat
                        // already matched, only a differing IdAge triggers this: local "1" and
                        // incoming "2" becomes "2" and counts as an update.
                        if (canUpdate)
                            if ((szglowy.IdAge != szczegolowyMer.IdAge) || (szglowy.IdCat != szczegolowyMer.IdCat))
                            {
                                szglowy.IdAge = szczegolowyMer.IdAge;
                                updated = true;
                            }
                        jest = true;
                    }
                }
                if (!jest)
                {
                    // Removing first clears the detailed goal's Parent through merCel's handler;
                    // adding it here then sets Parent to this goal.
                    merCel.CeleSzczegolowe.Remove(szczegolowyMer);
                    CeleSzczegolowe.Add(szczegolowyMer);
                }
            }

            return updated;
        }

        Boolean isChanged;
        /// <summary>
        /// Pole logiczne jest ustawiana na 'true', jeżeli nastąpiła przynajmniej jedna zmianna
        /// </summary>
        [XmlIgnore]
        public Boolean IsChanged
        {
            get { return isChanged; }
            set
            {
                // Skipping equal values keeps repeated assignments from notifying and propagating
                // again.
                if (isChanged == value)
                    return;
                isChanged = value;
                OnIsChangedChanged();
                OnPropertyChanged("IsChanged");
            }
        }
        public void OnIsChangedChanged()
        {
            // Only true travels to the plan. Resetting a goal to false leaves the plan's flag as
            // it is, which is why AcceptChanged clears the plan last.
            if (Parent != null)
                if ((IsChanged == true) && (Parent.IsChanged == false))
                    Parent.IsChanged = IsChanged;
        }

        /// <summary>
        /// Copied from the owning plan when the goal is attached.
        /// </summary>
        [XmlIgnore]
        public XmlStructDictionary Dictionary { get; internal set; }



        [NonSerialized]
        PlanTerapii _parent;
        /// <summary>
        /// Referencja na rodzica
        /// </summary>
        [XmlIgnore]
        public PlanTerapii Parent 
        {
            get { return _parent;  }
            internal set
            {
                if (_parent == value)
                    return;
                // Detaching only drops the reference; the goal's flags and Dictionary stay as they
                // were.
                if (value == null)
                {
                    _parent = value;
                    return;
                }
                // A goal already in one plan can't be attached to another. It must first be
                // removed from that plan's collection, which resets Parent to null.
                if (_parent != null)
                {
                    if (value == null)
                        _parent.CeleOgolne.Remove(this);
                    else
                        throw new Exception("Nie można przypisać obiektu do nowej kolejki");
                }

                _parent = value;
                // A goal that is already changed marks its new plan changed.
                if ((this.IsChanged == true) && (_parent.IsChanged == false))
                    _parent.IsChanged = this.IsChanged;


                // Aktualizacja słownika
                this.Dictionary = _parent.Dictionary;

                _parent = value;
                if (_parent != null)
                    _parent.IsChanged |= IsChanged;
                // Each detailed goal is refreshed once this goal has its plan and Dictionary.
                foreach (PlanTerapiiCelSzczegolowy szczegolowy in CeleSzczegolowe)
                    szczegolowy.Refresh();
            }
        }
    }
}
