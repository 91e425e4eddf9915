/*
 * Models one detailed goal inside a general goal: numeric Id and IdCat, an IdAge string, a display
 * flag for its description and an ordered list of Proba items. The collection setter and its
 * handler keep each Proba's Parent aimed at this goal. Merge and CompactData fold together Proba
 * items with matching keys and move unmatched ones over, relying on each Proba's own Merge and
 * CompactData. Clone copies the goal and, when asked, a chain of cloned ancestors. A command
 * removes the goal from its parent general goal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using DalbeBex.Common;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.Primitives;
using Prism.Commands;


namespace KDocuments.BridaZa.Schema.DocumentTherapy
{
    [Serializable]
    public class TherapyProgramCelSzczegolowy : TherapyProgramPrimitive
    {
        private int id;
        private int idCat;
        private string idAge;
        /// <summary>
        /// Starts collapsed. It is written to XML as an attribute but set with SetProperty rather
        /// than SetPropertyWithChanged, like IsDisabled, which is not serialized.
        /// </summary>
        private Visibility visibleDescription = Visibility.Collapsed;

        private ObservableCollection<TherapyProgramProba> proba;

        ICommand removeCelSzczegolowyCommand;
        ICommand moveLeftCelSzczegolowyCommand;
        ICommand moveRightCelSzczegolowyCommand;

        private bool isDisabled;

        [XmlAttribute("Id")]
        public int Id
        {
            get => id;
            set
            {
                SetPropertyWithChanged(ref id, value);
            }
        }

        [XmlAttribute("IdCat")]
        public int IdCat
        {
            get => idCat;
            set
            {
                SetPropertyWithChanged(ref idCat, value);
            }
        }

        [XmlAttribute("IdAge")]
        public string IdAge
        {
            get => idAge;
            set
            {
                SetPropertyWithChanged(ref idAge, value);
            }
        }

        [XmlElement("Proba")]
        public ObservableCollection<TherapyProgramProba> Proba
        {
            get => proba;
            // Same swap as the general goal's list: old items are released and unhooked before the
            // new list's items are adopted and its changes watched.
            set
            {
                if (proba != null)
                {
                    foreach (var item in proba)
                    {
                        item.Parent = null;
                    }
                    proba.CollectionChanged -= Proba_CollectionChanged;
                }
                SetPropertyWithChanged(ref proba, value);
                if (proba != null)
                {
                    foreach (var item in proba)
                    {
                        item.Parent = this;
                    }
                    proba.CollectionChanged += Proba_CollectionChanged;
                }
            }
        }

        [XmlAttribute("VisibleDescription")]
        public Visibility VisibleDescription
        {
            get => visibleDescription;
            set
            {
                SetProperty(ref visibleDescription, value);
            }
        }

        [XmlIgnore]
        public ICommand RemoveCelSzczegolowyCommand
        {
            get { return removeCelSzczegolowyCommand; }
        }

        [XmlIgnore]
        public ICommand MoveLeftCelSzczegolowyCommand
        {
            get { return moveLeftCelSzczegolowyCommand; }
        }

        [XmlIgnore]
        public ICommand MoveRightCelSzczegolowyCommand
        {
            get { return moveRightCelSzczegolowyCommand; }
        }

        [XmlIgnore]
        public bool IsDisabled
        {
            get => isDisabled;
            set
            {
                SetProperty(ref isDisabled, value);
            }
        }

        /// <summary>
        /// Nearest TherapyProgramCelOgolny ancestor, used by Clone and the remove command.
        /// </summary>
        [XmlIgnore] private TherapyProgramCelOgolny ParentCelOgolny => FindParent<TherapyProgramCelOgolny>();

        [XmlIgnore]
        public TherapyCollection TherapyProgram => FindParent<TherapyCollection>();

        public TherapyProgramCelSzczegolowy()
        {
            Proba = new ObservableCollection<TherapyProgramProba>();

            removeCelSzczegolowyCommand = new DelegateCommand(RemoveCelSzczegolowyExecute);
        }

        public override IEnumerable<SchemaElementChanged> GetChildren()
        {
            return Proba;
        }

        /// <summary>
        /// Keeps Parent in step with membership, and every add or remove of a Proba also marks this
        /// goal changed through SetIsChanged.
        /// </summary>
        internal void Proba_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (TherapyProgramProba item in e.NewItems)
                {
                    item.Parent = this;
                }
            }
            if (e.OldItems != null)
            {
                foreach (TherapyProgramProba item in e.OldItems)
                {
                    item.Parent = null;
                }
            }
            SetIsChanged();
        }

        /// <summary>
        /// Equal on Id, IdAge and IdCat alone. The Proba list and VisibleDescription are ignored.
        /// </summary>
        public bool Compare(TherapyProgramCelSzczegolowy obj)
        {
            return obj != null
                && this.Id == obj.Id
                && this.IdAge == obj.IdAge
                && this.IdCat == obj.IdCat;
        }

        public TherapyProgramCelSzczegolowy Clone()
        {
            return Clone(true, true);
        }

        /// <summary>
        /// With cloneParent, the parent general goal is asked for a childless copy, which in turn
        /// clones the TherapyCollection, so the result sits at the bottom of a one-item-per-level
        /// chain. Example: cloning inside a program with three goals yields a program copy holding
        /// only the parent copy, which holds only this copy. Proba items are cloned without
        /// ancestors.
        /// </summary>
        internal TherapyProgramCelSzczegolowy Clone(bool withChildren, bool cloneParent)
        {
            var ret = new TherapyProgramCelSzczegolowy();
            this.CopyPropertiesTo(ret, nameof(Parent), nameof(Proba));
            ret.Proba = new ObservableCollection<TherapyProgramProba>();

            if (cloneParent && Parent != null)
            {
                ParentCelOgolny.Clone(false, cloneParent).CeleSzczegolowe.Add(ret);
            }

            if (withChildren)
            {
                foreach (var proba in Proba)
                {
                    var probaCln = proba.Clone(true, false);
                    ret.Proba.Add(probaCln);
                }
            }
            ret.AcceptChanged();
            return ret;
        }

        /// <summary>
        /// Matches each incoming Proba against own items on Id, Attempt, AttemptType and Comment,
        /// scanning both lists from the end. Matches are merged with canUpdate false. When
        /// canUpdate is set, a differing Description is copied over as well, since Comment is
        /// already equal by the match. Unmatched items are removed from the list that owns them and
        /// appended here. Returns true if any merge or copy changed something.
        /// </summary>
        public bool Merge(TherapyProgramCelSzczegolowy merSzcz, bool canUpdate = false)
        {
            var ret = false;
            for (var i = merSzcz.Proba.Count - 1; i >= 0; i--)
            {
                var merProba = merSzcz.Proba[i];
                var scnd = false;
                for (var j = this.Proba.Count - 1; j >= 0; j--)
                {
                    var proba = this.Proba[j];
                    if (proba.Id == merProba.Id && proba.Attempt == merProba.Attempt
                                                && proba.AttemptType == merProba.AttemptType
                                                && proba.Comment == merProba.Comment)
                    {
                        // ret comes last so every match is merged even after a change has been
                        // seen.
                        ret = proba.Merge(merProba, false) || ret;
                        if (canUpdate)
                        {
                            if (proba.Description != merProba.Description || proba.Comment != merProba.Comment)
                            {
                                proba.Comment = merProba.Comment;
                                proba.Description = merProba.Description;
                                ret = true;
                            }
                        }
                        scnd = true;
                    }
                }
                if (!scnd)
                {
                    merProba.ParentCelSzczegolowy.Proba.Remove(merProba);
                    this.Proba.Add(merProba);
                }
            }
            return ret;
        }

        /// <summary>
        /// Backward walk that merges each Proba into the first other item with the same Attempt and
        /// AttemptType, ignoring Id and Comment, then drops it. Example: two items with Attempt 1
        /// and equal AttemptType leave one, the one that received the merge.
        /// </summary>
        public void CompactData()
        {
            for (var i = Proba.Count - 1; i >= 0; i--)
            {
                var elem = Proba[i];
                var mer = Proba.FirstOrDefault(x => x.Attempt == elem.Attempt
                                                    && x.AttemptType == elem.AttemptType
                                                    && x != elem);
                if (mer != null)
                {
                    mer.Merge(elem, true);
                    Proba.Remove(elem);
                }
                elem.CompactData();
            }
        }

        /// <summary>
        /// Removes without confirmation; the parent's handler then clears this goal's Parent.
        /// </summary>
        private void RemoveCelSzczegolowyExecute()
        {
            ParentCelOgolny.CeleSzczegolowe.Remove(this);
        }

        public void Refresh()
        {
        }
    }
}
