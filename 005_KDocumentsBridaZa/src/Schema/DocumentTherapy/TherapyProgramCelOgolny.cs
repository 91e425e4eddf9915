/*
 * Models one general goal of a therapy program as an XML-serialized node. It holds four string
 * attributes and an ordered list of detailed goals, and the collection setter and its
 * CollectionChanged handler keep each detailed goal's Parent pointing at this node. Merge and
 * CompactData fold together detailed goals that share identifying keys and move the unmatched ones
 * across, leaving the inner work to each detailed goal's own Merge and CompactData. Clone builds a
 * copy, optionally with a cloned ancestor. Three commands let a view remove this goal or shift it
 * within the owning TherapyCollection's CeleOgolne list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Input;
using DalbeBex.Common;
using DalbeBex.Resources.Lang.TextDict;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.Primitives;
using Prism.Commands;

namespace KDocuments.BridaZa.Schema.DocumentTherapy
{
    [Serializable]
    public class TherapyProgramCelOgolny : TherapyProgramPrimitive
    {
        private string id;
        private string title;
        private string subTitle;
        private string zalecane;

        /// <summary>
        /// Backing list for the detailed goals. Replace it only through the CeleSzczegolowe setter,
        /// because that is where Parent links and the change handler move from the old list to the
        /// new one.
        /// </summary>
        private ObservableCollection<TherapyProgramCelSzczegolowy> celeSzczegolowe;


        public readonly ICommand removeCommand;
        public readonly ICommand moveNextCommand;
        public readonly ICommand moveBackCommand; 

        [XmlAttribute("Id")]
        public string Id
        {
            get => id;

            set => SetPropertyWithChanged(ref id, value);
        }

        [XmlAttribute("Title")]
        public string Title
        {
            get => title;
            set
            {
                SetPropertyWithChanged(ref title, value);
            }
        }

        [XmlAttribute("SubTitle")]
        public string SubTitle
        {
            get => subTitle;
            set
            {
                SetPropertyWithChanged(ref subTitle, value);
            }
        }

        [XmlAttribute("Zalecane")]
        public string Zalecane
        {
            get => zalecane;
            set
            {
                SetPropertyWithChanged(ref zalecane, value);
            }
        }

        [XmlElement("CelSzczegolowy")]
        public ObservableCollection<TherapyProgramCelSzczegolowy> CeleSzczegolowe
        {
            get => celeSzczegolowe;
            // Detaching first clears Parent on every item of the old list and unhooks the handler,
            // so later edits to a list that no longer belongs here cannot re-parent its items. The
            // new list's items are then adopted and its changes watched. The constructor installs
            // its list through this setter, so items later added to that same list are parented by
            // the handler.
            set
            {
                if (celeSzczegolowe != null)
                {
                    foreach (var item in celeSzczegolowe)
                    {
                        item.Parent = null;
                    }
                    celeSzczegolowe.CollectionChanged -= CeleSzczegolowe_CollectionChanged;
                }
                SetPropertyWithChanged(ref celeSzczegolowe, value);
                if (celeSzczegolowe != null)
                {
                    foreach (var item in celeSzczegolowe)
                    {
                        item.Parent = this;
                    }
                    celeSzczegolowe.CollectionChanged += CeleSzczegolowe_CollectionChanged;
                }
            }
        }

        [XmlIgnore]
        public string SphereType
        {
            // Text of Title before its first dot: "3.Speech" gives "3". A Title with no dot, with
            // a leading dot (".x", index 0) or with only whitespace gives an empty string.
            get
            {
                if (!string.IsNullOrWhiteSpace(Title))
                {
                    var ind = Title.IndexOf('.');
                    if (ind > 0)
                    {
                        return Title.Substring(0, ind);
                    }
                }
                return string.Empty;
            }
        }

        [XmlIgnore] public string SphereTypeCode;

        [XmlIgnore]
        public ICommand RemoveCommand
        {
            get { return removeCommand; }
        }

        [XmlIgnore]
        public ICommand MoveNextCommand
        {
            get { return moveNextCommand; }
        }

        [XmlIgnore]
        public ICommand MoveBackCommand
        {
            get { return moveBackCommand; }
        }

        public TherapyProgramCelOgolny()
        {
            // Assigned through the property so the handler is attached from the start.
            CeleSzczegolowe = new ObservableCollection<TherapyProgramCelSzczegolowy>();

            removeCommand = new DelegateCommand(RemoveExecution, CanRemoveExecution);
            moveNextCommand = new DelegateCommand(MoveNextExecution, CanMoveNextExecution);
            moveBackCommand = new DelegateCommand(MoveBackExecution, CanMoveBackExecution);
        }

        public override IEnumerable<SchemaElementChanged> GetChildren()
        {
            // Returns the live list itself, so callers see later additions and removals.
            return celeSzczegolowe;
        }

        internal void CeleSzczegolowe_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // New items are parented before removed ones are released.
            if (e.NewItems != null)
            {
                foreach (TherapyProgramCelSzczegolowy item in e.NewItems)
                {
                    item.Parent = this;
                }
            }
            if (e.OldItems != null)
            {
                foreach (TherapyProgramCelSzczegolowy item in e.OldItems)
                {
                    item.Parent = null;
                }
            }
        }

        /// <summary>
        /// Equal when the four string attributes match. The detailed goals are not compared, so
        /// goals with different children can still be equal.
        /// </summary>
        public bool Compare(TherapyProgramCelOgolny obj)
        {
            return obj != null
                && this.Id == obj.Id
                && this.SubTitle == obj.SubTitle
                && this.Title == obj.Title
                && this.Zalecane == obj.Zalecane;
        }

        /// <summary>
        /// Walks the list from the end, so removing the current item never shifts an index still to
        /// be visited. An item whose IdAge and IdCat repeat elsewhere is merged into the first such
        /// other item and dropped, and that survivor is compacted instead; Id plays no part in the
        /// match. Example: with [A, B] sharing both keys, i=1 merges B into A and removes B, then
        /// i=0 finds no partner for A.
        /// </summary>
        public void CompactData()
        {
            for (var i = CeleSzczegolowe.Count - 1; i >= 0; i--)
            {
                var celSzcz = CeleSzczegolowe[i];
                var mer = CeleSzczegolowe.FirstOrDefault(x => x.IdAge == celSzcz.IdAge && x.IdCat == celSzcz.IdCat && x != celSzcz);
                if (mer != null)
                {
                    mer.Merge(celSzcz, true);
                    CeleSzczegolowe.Remove(celSzcz);
                    celSzcz = mer;
                }
                celSzcz.CompactData();
            }
        }

        /// <summary>
        /// Pulls merCel's detailed goals into this one and changes both objects. An incoming item
        /// that matches own items on Id, IdCat and IdAge is merged into every such match. An
        /// unmatched item is taken out of merCel and appended here, which re-parents it through
        /// both handlers. The walk runs backwards because merCel shrinks, so unmatched [X, Y]
        /// arrive as Y, X. Returns true when any child merge reports a change.
        /// </summary>
        public bool Merge(TherapyProgramCelOgolny merCel, bool canUpdate = false)
        {
            var ret = false;
            for (var i = merCel.CeleSzczegolowe.Count - 1; i >= 0; i--)
            {
                var merSzcz = merCel.CeleSzczegolowe[i];
                var scnd = false;
                for (var j = 0; j < CeleSzczegolowe.Count; j++)
                {
                    var celSzczegolowy = CeleSzczegolowe[j];
                    if (celSzczegolowy.Id == merSzcz.Id && celSzczegolowy.IdCat == merSzcz.IdCat && celSzczegolowy.IdAge == merSzcz.IdAge)
                    {
                        // The child merge sits before || ret so it always runs, even after an
                        // earlier change.
                        ret = celSzczegolowy.Merge(merSzcz, canUpdate) || ret;
                        if (canUpdate)
                        {
                            if (celSzczegolowy.IdAge != merSzcz.IdAge || celSzczegolowy.IdCat != merSzcz.IdCat)
                            {
                                celSzczegolowy.IdAge = merSzcz.IdAge;
                                ret = true;
                            }
                        }
                        scnd = true;
                    }
                }
                if (!scnd)
                {
                    merCel.CeleSzczegolowe.Remove(merSzcz);
                    CeleSzczegolowe.Add(merSzcz);
                }
            }
            return ret;
        }

        public TherapyProgramCelOgolny Clone()
        {
            return Clone(true, true);
        }

        /// <summary>
        /// Copies this goal with a fresh child list. With cloneParent and a parent, the owning
        /// TherapyCollection is cloned without children and the copy is added to its CeleOgolne, so
        /// that ancestor holds only the copy. Children are cloned with cloneParent false so none
        /// builds its own ancestor. AcceptChanged runs only once the copy is complete.
        /// </summary>
        internal TherapyProgramCelOgolny Clone(bool withChildren, bool cloneParent)
        {
            var ret = new TherapyProgramCelOgolny();
            // Parent and the child list are named as excluded so the copy shares neither with the
            // source.
            this.CopyPropertiesTo(ret, nameof(Parent), nameof(CeleSzczegolowe));
            ret.CeleSzczegolowe = new ObservableCollection<TherapyProgramCelSzczegolowy>();

            if (cloneParent && Parent != null)
            {
                FindParent<TherapyCollection>().Clone(false, cloneParent).CeleOgolne.Add(ret);
            }

            if (withChildren) {
                foreach (var celSzcz in CeleSzczegolowe)
                {
                    var celSzczCln = celSzcz.Clone(true, false);
                    ret.CeleSzczegolowe.Add(celSzczCln);
                }
            }
            ret.AcceptChanged();
            return ret;
        }

        public TherapyCollection TherapyProgram => FindParent<TherapyCollection>();

        /// <summary>
        /// Asks a yes/no question using localized texts, and only on Yes removes this goal from the
        /// owning program's list.
        /// </summary>
        private void RemoveExecution()
        {
            if (MessageBox.Show(LanguageDict.GetText("txtTherapyProgramRemoveCelOgolny"), LanguageDict.GetText("txtTherapyProgramTitle"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.TherapyProgram?.CeleOgolne.Remove(this);
            }
        }

        private bool CanRemoveExecution()
        {
            return this.Parent != null;
        }

        /// <summary>
        /// Moves this goal one place later in the program's list; the last goal stays put.
        /// </summary>
        private void MoveNextExecution()
        {
            if (this.TherapyProgram != null)
            {
                var ind = this.TherapyProgram.CeleOgolne.IndexOf(this);
                if (ind < (this.TherapyProgram.CeleOgolne.Count - 1))
                {
                    this.TherapyProgram.CeleOgolne.Move(ind, ind + 1);
                }
            }
        }

        private bool CanMoveNextExecution()
        {
            return this.TherapyProgram != null && this.TherapyProgram.CeleOgolne.IndexOf(this) < (this.TherapyProgram.CeleOgolne.Count - 1);
        }

        /// <summary>
        /// Moves this goal one place earlier; the first goal stays put.
        /// </summary>
        private void MoveBackExecution()
        {
            if (this.Parent != null)
            {
                var ind = this.TherapyProgram.CeleOgolne.IndexOf(this);
                if (ind > 0)
                {
                    this.TherapyProgram.CeleOgolne.Move(ind, ind - 1);
                }
            }
        }

        private bool CanMoveBackExecution()
        {
            return this.TherapyProgram != null && this.TherapyProgram.CeleOgolne.IndexOf(this) > 0;
        }
    }
}
