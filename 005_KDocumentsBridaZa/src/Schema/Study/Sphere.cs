/*
 * Models one sphere of a study as an XML-serializable, data-bound object that owns an ordered set
 * of Level items and exposes commands to add and remove them. Each setter ignores an equal value;
 * otherwise it stores the new one, marks the sphere changed and raises PropertyChanged, so
 * bindings react only to real edits. The dirty flag travels both ways: setting it true pushes true
 * up to the parent StudyCollection, while clearing it pushes false down to every level. A handler
 * on the Levels collection keeps each level's Parent pointing at this sphere, and tests read Type
 * through that link.
 */
using DalbeBex.Helper;
using DalbeBex.MVVM;
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Resources;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Linq;

namespace KDocuments.BridaZa.Schema.Study
{
    [Serializable, XmlRoot("Sphere")]
    public class Sphere : INotifyPropertyChanged
    {

        private string _Type;
        [XmlAttribute]
        public string Type
        {
            get
            {
                return _Type;
            }

            set
            {
                // Ordinal comparison means a change of letter case alone still counts as an edit.
                if (string.Equals(_Type, value, StringComparison.Ordinal))
                    return;

                _Type = value;
                IsChanged = true;
                // Type feeds FullTitle and every test's Attempt key, so those are refreshed before
                // Type itself is announced.
                OnPropertyChanged("FullTitle");
                this.OnTypeChanged();
                OnPropertyChanged("Type");
                
            }
        }

        /// <summary>
        /// Makes every test in every level re-raise Attempt, because Attempt is built from this
        /// sphere's Type plus the test's GrId; with Type "X", a test with GrId 3 moves from "3" or
        /// an older prefix to "X3".
        /// </summary>
        public void OnTypeChanged()
        {
            foreach (var level in Levels)
            {
                foreach (var test in level.Tests)
                {
                    test.RaiseChanged("Attempt");
                }
            }
        }
    

        private string _Name;
        [XmlAttribute]
        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                if (string.Equals(_Name, value, StringComparison.Ordinal))
                    return;

                _Name = value;
                IsChanged = true;
                OnPropertyChanged("Name");

            }
        }


        private string _Title;
        [XmlAttribute]
        public string Title
        {
            get
            {
                return _Title;
            }

            set
            {
                if (string.Equals(_Title, value, StringComparison.Ordinal))
                    return;

                _Title = value;
                IsChanged = true;
                // FullTitle is composed from Title, so it is announced as well.
                OnPropertyChanged("FullTitle");
                OnPropertyChanged("Title");
            }
        }

        
        private bool _ShowScore;
        [XmlAttribute]
        public bool ShowScore
        {
            get
            {
                return _ShowScore;
            }

            set
            {
                if (_ShowScore == value)
                    return;

                _ShowScore = value;
                IsChanged = true;
                OnPropertyChanged("ShowScore");
                
            }
        }

        /// <summary>
        /// The constructor subscribes to this initial instance only; a collection assigned later
        /// through the setter gets no handler, so adding levels to it does not set their Parent.
        /// </summary>
        private ObservableCollection<Level> _Levels = new ObservableCollection<Level>();
        [XmlElement("Level")]
        public ObservableCollection<Level> Levels
        {
            get
            {
                return _Levels;
            }

            set
            {
                if (Object.Equals(_Levels, value))
                    return;

                _Levels = value;
                IsChanged = true;
                OnPropertyChanged("Levels");
            }
        }

        [XmlIgnore]
        public string FullTitle { get { return Type + ". " + Title; } }

        public Sphere()
        {
            // Commands are built per instance; LevelDelete is enabled only while CanLevelDelete
            // finds a level marked ToDelete.
            LevelNew = new RelayCommand(LevelNewExecute);
            LevelDelete = new RelayCommand(LevelDeleteExecute, CanLevelDelete);
            Levels.CollectionChanged += Levels_CollectionChanged;
        }

        /// <summary>
        /// Sets Parent on added levels and clears it on removed ones, marking the sphere changed
        /// either way; a Reset event, as raised by Clear(), carries no item lists, so the levels
        /// that were in the collection keep their old Parent.
        /// </summary>
        private void Levels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (Level item in e.NewItems)
                {
                    IsChanged = true;
                    item.Parent = this;
                }
            if (e.OldItems != null)
                foreach (Level item in e.OldItems)
                {
                    IsChanged = true;
                    item.Parent = null;
                }
        }

        private ICommand _LevelNew;
        [XmlIgnore]
        public ICommand LevelNew
        {
            get
            {
                return _LevelNew;
            }

            set
            {
                if (Object.Equals(_LevelNew, value))
                    return;

                _LevelNew = value;
                IsChanged = true;
                OnPropertyChanged("LevelNew");
            }
        }

        private ICommand _LevelDelete;
        [XmlIgnore]
        public ICommand LevelDelete
        {
            get
            {
                return _LevelDelete;
            }

            set
            {
                if (Object.Equals(_LevelDelete, value))
                    return;

                _LevelDelete = value;
                IsChanged = true;
                OnPropertyChanged("LevelDelete");
            }
        }

        /// <summary>
        /// AgeNew and AgeDelete are not assigned in the constructor, so they stay null until
        /// something sets them.
        /// </summary>
        private ICommand _AgeNew;
        [XmlIgnore]
        public ICommand AgeNew
        {
            get
            {
                return _AgeNew;
            }

            set
            {
                if (Object.Equals(_AgeNew, value))
                    return;

                _AgeNew = value;
                IsChanged = true;
                OnPropertyChanged("AgeNew");
            }
        }

        private ICommand _AgeDelete;
        [XmlIgnore]
        public ICommand AgeDelete
        {
            get
            {
                return _AgeDelete;
            }

            set
            {
                if (Object.Equals(_AgeDelete, value))
                    return;

                _AgeDelete = value;
                IsChanged = true;
                OnPropertyChanged("AgeDelete");
            }
        }


        /// <summary>
        /// Target of upward dirty propagation in OnIsChangedChanged; while it is null, a change
        /// stops at this sphere.
        /// </summary>
        private StudyCollection _Parent;
        [XmlIgnore]
        public StudyCollection Parent
        {
            get
            {
                return _Parent;
            }

            set
            {
                if (Object.Equals(_Parent, value))
                    return;

                _Parent = value;
                IsChanged = true;
                OnPropertyChanged("Parent");
            }
        }

        private bool _IsChanged;
        [XmlIgnore]
        public bool IsChanged
        {
            get
            {
                return _IsChanged;
            }

            set
            {
                // The early return also ends propagation once a node already holds the value, so
                // true flowing upward and false flowing downward cannot bounce back and forth.
                if (_IsChanged == value)
                    return;

                _IsChanged = value;
                OnIsChangedChanged();
                OnPropertyChanged("IsChanged");
            }
        }

        /// <summary>
        /// True goes up only, to the StudyCollection; false goes down only, to every level, so
        /// clearing the sphere after a save resets its levels while leaving the parent alone.
        /// </summary>
        private void OnIsChangedChanged()
        {
            if (IsChanged == true)
            {
                if (Parent != null)
                    Parent.IsChanged = IsChanged;
            }
            else
            {
                foreach (Level item in Levels)
                {
                    item.IsChanged = IsChanged;
                }
            }
        }

        private void LevelNewExecute()
        {
            var level = new Level();
            Levels.Add(level);
        }

        private void LevelDeleteExecute()
        {
            // Walks backwards so that a removal does not shift indexes still to be visited; with
            // three levels where 0 and 2 are marked, index 2 goes first and then index 0, and the
            // collection handler clears both Parents.
            for (int counter = Levels.Count - 1; counter >= 0; counter--)
            {
                if (Levels[counter].ToDelete == true)
                    Levels.Remove(Levels[counter]);
            }
        }

        private bool CanLevelDelete()
        {
            // True as soon as any level is marked; an empty collection gives false, so the delete
            // command is disabled.
            if (Levels.FirstOrDefault(x => x.ToDelete == true) != null)
                return true;

            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass can intercept every notification the setters raise.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
