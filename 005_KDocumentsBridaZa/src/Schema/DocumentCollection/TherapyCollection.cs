/*
 * An XML-serializable therapy program that holds general goals, each with detailed goals and their
 * trials. The CeleOgolne setter and CeleOgolne_CollectionChanged keep each goal's Parent pointing
 * at this document and mark the document changed on every list change. The Age list of age codes
 * sets IsDisabled on every detailed goal whose IdAge it lacks, and it is recomputed on each
 * change. Cloning goes through the protected constructor, which copies properties, can give the
 * clone a new DocumentSchemaManager with cloned ages, and clones the goals. UpdateProba finds the
 * stored trial matching an old one and moves a new trial's skills and fields into it.
 */
using DalbeBex.Common;
using KDocuments.BridaZa.Functions;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using KDocuments.BridaZa.Schema.Primitives;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml.Serialization;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using Cloneable = KDocuments.BridaZa.Schema.DocumentElements.Cloneable;
using System.Collections.Generic;

namespace KDocuments.BridaZa.Schema.DocumentCollection
{
    /// <summary>
    /// Serialized under the element name TherapyProgram, with TypBadaniaTekst mapped to the
    /// attribute typBadania.
    /// </summary>
    [XmlRoot("TherapyProgram")]
    public class TherapyCollection : TherapyProgramPrimitive
    {
        private string titleName;
        private string typeDocument;
        private ObservableCollection<string> age;

        [XmlAttribute("TitleName")]
        public string TitleName
        {
            get => titleName;
            set => SetPropertyWithChanged(ref titleName, value, nameof(TitleName));
        }
        
        [XmlAttribute("typBadania")]
        public string TypBadaniaTekst
        {
            get => typeDocument;
            // Passes the virtual OnTypBadaniaTekstChanged hook, which is empty here, to the base
            // setter.
            set => SetPropertyWithChanged(ref typeDocument, value, OnTypBadaniaTekstChanged, nameof(TypBadaniaTekst));
        }
        
        private ObservableCollection<TherapyProgramCelOgolny> celeOgolne;
        [XmlElement("CelOgolny")]
        public ObservableCollection<TherapyProgramCelOgolny> CeleOgolne
        {
            get => celeOgolne;
            // Detaches the old list first by clearing each goal's Parent and unsubscribing, so a
            // replaced list no longer points at or notifies this document. The new list's goals
            // are then adopted.
            set
            {
                if (celeOgolne != null)
                {
                    foreach (TherapyProgramCelOgolny cel in celeOgolne)
                    {
                        cel.Parent = null;
                    }
                    celeOgolne.CollectionChanged -= CeleOgolne_CollectionChanged;
                }

                SetProperty(ref celeOgolne, value);

                if (celeOgolne != null)
                {
                    foreach (TherapyProgramCelOgolny cel in celeOgolne)
                    {
                        cel.Parent = this;
                    }
                    celeOgolne.CollectionChanged += CeleOgolne_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Not serialized. The private setter runs only from the default constructor.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<string> Age
        {
            get => age;
            private set
            {
                if (age != null)
                {
                    age.CollectionChanged -= Age_CollectionChanged;
                }
                
                SetProperty(ref age, value);

                if (value != null)
                {
                    age.CollectionChanged += Age_CollectionChanged;
                }

                // The handler never reads its arguments, so calling it with null recomputes
                // IsDisabled for the new list at once.
                Age_CollectionChanged(this, null);
            }
        }

        #region ctor
        /// <summary>
        /// Both lists are assigned through their setters so that the change handlers are attached
        /// from the start.
        /// </summary>
        public TherapyCollection()
        {
            CeleOgolne = new ObservableCollection<TherapyProgramCelOgolny>();
            Age = new ObservableCollection<string>();
        }

        /// <summary>
        /// Kolejny konstruktor klonujący, dodaję parametr withChildren aby móc klonować z dziećmi <br />
        /// oraz bez dzieci jak docelowo zdefiniwane jest w klasie bazowej
        /// </summary>
        /// <param name="cloneTherapyColection"></param>
        /// <param name="withChildren">okreslam czy klonowac dzieci, czy nie</param>
        protected TherapyCollection(TherapyCollection cloneTherapyColection, bool withChildren, bool cloneParent)
                : base(cloneTherapyColection, null)
        {
            // kopiuje właściwości sklonowanego docuemntu do nowego
            cloneTherapyColection.CopyPropertiesTo(this, nameof(Cloneable.Parent),
                nameof(TherapyCollection.CeleOgolne));
            // tutaj się dzieje magia - czy mam klonować rodzica czy nie
            if (cloneParent
                && cloneTherapyColection.Parent != null)
            {
                // The source's Parent must be a DocumentSchemaManager here, or the cast throws.
                DocumentSchemaManager parent = ((DocumentSchemaManager)cloneTherapyColection.Parent);

                // The clone gets its own manager with the source's Study, and the ages are cloned
                // one by one so that no Age instance is shared with the source.
                DocumentSchemaManager manager = new DocumentSchemaManager(parent.Study)
                {
                    Therapy = this //Pilnować przy zmianie konstruktora klonującego w klasie bazowej (wa. next)
                };

                foreach (Age age in parent.AgeCollection?.Ages)
                {
                    manager.AgeCollection.Ages.Add(age.Clone());
                }
            }

            // jeżeli mam klonować dzieci nowego obiektu to po prostu klonuje dzieci
            // ale tu dzieją się magia - metoda .Clone() jest wirtualna - a więc tutaj wywołuje sklonowanie dzieci
            // a te dzieci mają właściwości swojego typu - czyli np jeżeli jest jakiś strict override to wszystko 
            // tutaj sie skleja.
            CeleOgolne = new ObservableCollection<TherapyProgramCelOgolny>();
            // When withChildren is false, the clone keeps an empty goal list. Clone(true, false)
            // copies each goal with its children but not its parent, and the Add handler then sets
            // the goal's Parent to this clone.
            if (withChildren)
            {
                // The source's goals are enumerated and their clones are added to this
                // document's own fresh list.
                foreach (TherapyProgramCelOgolny celOgolny in cloneTherapyColection.CeleOgolne)
                {
                    TherapyProgramCelOgolny cloneCeleOgolny = celOgolny.Clone(true, false);
                    CeleOgolne.Add(cloneCeleOgolny);
                }
            }

            // Runs after the additions, each of which calls SetIsChanged through
            // CeleOgolne_CollectionChanged. Placed earlier, it would be followed by those change
            // marks.
            AcceptChanged();
        }
        #endregion ctor

        public virtual void OnTypBadaniaTekstChanged()
        {
        }
        /// <summary>
        /// Remove and Replace detach the old goals, while Add and Replace adopt the new ones. A
        /// Move matches neither branch but still reaches SetIsChanged.
        /// </summary>
        private void CeleOgolne_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset || e.Action == NotifyCollectionChangedAction.Replace)
            {
                if (e.OldItems != null)
                {
                    foreach (object item in e.OldItems)
                    {
                        ((TherapyProgramCelOgolny)item).Parent = null;
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                if (e.NewItems != null)
                {
                    foreach (object item in e.NewItems)
                    {
                        ((TherapyProgramCelOgolny)item).Parent = this;
                    }
                }
            }

            // powiadamiam wszystkich odbiorców, że coś jest zmienione
            SetIsChanged();
        }

        /// <summary>
        /// Ignores sender and e and rechecks every detailed goal by exact string match. Example:
        /// with Age = {"A_1"}, a goal with IdAge "A_2" becomes disabled and one with IdAge "A_1"
        /// becomes enabled.
        /// </summary>
        private void Age_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CeleOgolne != null)
            {
                foreach (TherapyProgramCelOgolny cell in CeleOgolne)
                {
                    foreach (TherapyProgramCelSzczegolowy cels in cell.CeleSzczegolowe)
                    {
                        if(Age.IndexOf(cels.IdAge) < 0)
                        {
                            cels.IsDisabled = true;
                        }
                        else
                        {
                            cels.IsDisabled = false;
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Requires both trials, and oldProba needs a parent and a grandparent. Matching is by
        /// value, not by reference. Only the first general goal that matches is searched, and
        /// within it only the first detailed goal that matches. Returns true only when a stored
        /// trial was updated.
        /// </summary>
        public bool UpdateProba(TherapyProgramProba proba, TherapyProgramProba oldProba)
        {
            if (proba is null
                || oldProba is null
                || oldProba.Parent is null
                || oldProba.Parent.Parent is null)
            {
                return false;
            }

            TherapyProgramCelOgolny oldCelo;
            TherapyProgramCelSzczegolowy oldCels;
            foreach (TherapyProgramCelOgolny celo in CeleOgolne)
            {
                // The general goal above oldProba is matched to celo by Id, Title and SubTitle.
                oldCelo = oldProba.FindParent<TherapyProgramCelOgolny>();
                if (oldCelo is null
                    || celo.Id != oldCelo.Id
                    || celo.Title != oldCelo.Title
                    || celo.SubTitle != oldCelo.SubTitle)
                {
                    continue;
                }

                foreach (TherapyProgramCelSzczegolowy cels in celo.CeleSzczegolowe)
                {
                    // The detailed goal above oldProba is matched by IdAge, Id and IdCat.
                    oldCels = oldProba.FindParent<TherapyProgramCelSzczegolowy>();
                    if (oldCels is null
                        || cels.IdAge != oldCels.IdAge 
                        || cels.Id != oldCels.Id 
                        || cels.IdCat != oldCels.IdCat) 
                    {
                        continue;
                    }

                    foreach (TherapyProgramProba oldProbaFromTherapyCollection in cels.Proba)
                    {
                        // The stored trial is matched by Id and Comment.
                        if (oldProbaFromTherapyCollection.Id != oldProba.Id
                            || oldProbaFromTherapyCollection.Comment != oldProba.Comment)
                        {
                            continue;
                        }
                        oldProbaFromTherapyCollection.Umiejetnosci.Clear();

                        // Walks proba's skills from last to first, taking each one out of its
                        // ParentProba and inserting it at index 0. Example: [a, b, c] is inserted
                        // as c, then b, then a, which keeps the order [a, b, c]. When ParentProba
                        // is proba, removing from the back leaves the remaining indices valid.
                        for (int i = proba.Umiejetnosci.Count - 1; i >= 0; i--)
                        {
                            TherapyProgramUmiejetnosc umiejetnosc = proba.Umiejetnosci[i];

                            umiejetnosc.ParentProba.Umiejetnosci.Remove(umiejetnosc);

                            oldProbaFromTherapyCollection.Umiejetnosci.Insert(0, umiejetnosc);

                            oldProbaFromTherapyCollection.SetIsChanged();
                        }

                        // Comment is overwritten too, so a later call has to match on the new
                        // Comment.
                        oldProbaFromTherapyCollection.Attempt = proba.Attempt;
                        oldProbaFromTherapyCollection.AttemptType = proba.AttemptType;
                        oldProbaFromTherapyCollection.Description = proba.Description;
                        oldProbaFromTherapyCollection.Comment = proba.Comment;
                        // Marks the document itself changed as well as the updated trial.
                        SetIsChanged();
                        return true;
                    }
                    return false; //Bylismy znaleźć cel szczegółowy, ale nie Proby w nim
                }
                return false; //Bylismy znaleźć cel szczegółowy ale po ID celu ogólnego i specyficznego Age
            }
            return false; //Nie udało się nam znaleźc celu ogolnego
        }

        /// <summary>
        /// Clones the document with its children and with a new parent manager.
        /// </summary>
        public TherapyCollection Clone()
        {
            return Clone(true, true);
        }
        /// <summary>
        /// The cloning constructor gives the clone its own goal list and fills it with cloned
        /// children when requested.
        /// </summary>
        internal TherapyCollection Clone(bool withChildren, bool cloneParent)
        {
            return new TherapyCollection(this, withChildren, cloneParent);
        }
        
        /// <summary>
        /// Returns the live goal collection itself rather than a copy.
        /// </summary>
        public override IEnumerable<SchemaElementChanged> GetChildren()
        {
            return CeleOgolne;
        }

    }
}
