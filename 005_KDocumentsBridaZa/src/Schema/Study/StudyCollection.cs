/*
 * Root of a study definition, serialized as the XML element Study. It holds the age brackets,
 * categories and spheres, plus commands that add or remove them. Spheres added to Spheres get this
 * object as Parent, which is how a Level reaches StudyHasPre through its sphere. Setters and
 * changes to the sphere list set IsChanged to true; setting it to false pushes false to every
 * sphere. Load and Save read and write the whole tree as XML through streams.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Input;
using DalbeBex.MVVM;
using DalbeBex.Common.Xml;
using System;

namespace KDocuments.BridaZa.Schema.Study
{
    [Serializable]
    [XmlRoot("Study")]
    public class StudyCollection : INotifyPropertyChanged
    {
        private string _type;
        private bool _hasPre;
        /// <summary>
        /// The collections exist from the start, so the constructor can subscribe to Spheres and
        /// the commands can use the lists at once.
        /// </summary>
        private ObservableCollection<Age> _ages = new ObservableCollection<Age>();
        private ObservableCollection<Category> _categories = new ObservableCollection<Category>();
        private ObservableCollection<Sphere> _spheres = new ObservableCollection<Sphere>();
        private bool _isChanged;
        private ICommand _categoryNew;
        private ICommand _categoryDelete;
        private ICommand _sferaNew;
        private ICommand _ageNew;
        private ICommand _ageDelete;
        [XmlAttribute]
        public string StudyType
        {
            get { return _type; }
            set
            {
                if (string.Equals(_type, value, System.StringComparison.Ordinal))
                    return;
                _type = value;
                IsChanged = true;
                OnPropertyChanged("StudyType");
            }
        }

        [XmlAttribute]
        public bool StudyHasPre
        {
            get { return _hasPre; }
            set
            {
                if (_hasPre == value)
                    return;
                _hasPre = value;
                IsChanged = true;
                OnPropertyChanged("StudyHasPre");
            }
        }

        /// <summary>
        /// The setter is internal, so outside this assembly the lists can be changed only through
        /// the collections themselves.
        /// </summary>
        public ObservableCollection<Age> Ages
        {
            get { return _ages; }
            internal set
            {
                if (Equals(_ages, value))
                    return;
                _ages = value;
                IsChanged = true;
                OnPropertyChanged("Ages");
            }
        }

        public ObservableCollection<Category> Categories
        {
            get { return _categories; }
            internal set
            {
                if (Equals(_categories, value))
                    return;
                _categories = value;
                IsChanged = true;
                OnPropertyChanged("Categories");
            }
        }

        public ObservableCollection<Sphere> Spheres
        {
            get { return _spheres; }
            internal set
            {
                if (Equals(_spheres, value))
                    return;
                _spheres = value;
                IsChanged = true;
                OnPropertyChanged("Spheres");
            }
        }

        [XmlIgnore]
        public bool IsChanged
        {
            get { return _isChanged; }
            set
            {
                if (_isChanged == value)
                    return;
                _isChanged = value;
                // The flag is stored before the cascade runs, so OnIsChangedChanged reads the new
                // value.
                OnIsChangedChanged();
                OnPropertyChanged("IsChanged");
            }
        }
        public StudyCollection()
        {
            CategoryNew = new RelayCommand(CategoryNewExecute);
            CategoryDelete = new RelayCommand(CategoryDeleteExecute, CanCategoryDelete);
            SferaNew = new RelayCommand(SferaNewExecute);
            AgeNew = new RelayCommand(AgeNewExecute);
            AgeDelete = new RelayCommand(AgeDeleteExecute);
            // Only this initial Spheres collection is watched; a collection assigned later through
            // the internal setter gets no handler.
            Spheres.CollectionChanged += Sfery_CollectionChanged;
          
            // Each command assignment above runs a setter that sets IsChanged to true. This reset
            // makes a new study start unmarked.
            IsChanged = false;
        }

        /// <summary>
        /// Adding a sphere sets its Parent to this study, and removing one clears it. Any add or
        /// remove marks the study changed.
        /// </summary>
        private void Sfery_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (Sphere newItem in e.NewItems)
                {
                    newItem.Parent = this;
                }

            if (e.OldItems != null)
                foreach (Sphere newItem in e.OldItems)
                {
                    newItem.Parent = null;
                }
            IsChanged = true;

        }

        /// <summary>
        /// Only false cascades down to the spheres. True stays here, since the study has no parent
        /// to notify.
        /// </summary>
        private void OnIsChangedChanged()
        {
            if (!IsChanged)
                foreach (var sphere in Spheres)
                {
                    sphere.IsChanged = false;
                }
        }

        [XmlIgnore]
        public ICommand CategoryNew
        {
            get { return _categoryNew; }
            set
            {
                if (Equals(_categoryNew, value))
                    return;
                _categoryNew = value;
                IsChanged = true;
                OnPropertyChanged("CategoryNew");
            }
        }

        [XmlIgnore]
        public ICommand CategoryDelete
        {
            get { return _categoryDelete; }
            set
            {
                if (Equals(_categoryDelete, value))
                    return;
                _categoryDelete = value;
                IsChanged = true;
                OnPropertyChanged("CategoryDelete");
            }
        }

        [XmlIgnore]
        public ICommand SferaNew
        {
            get { return _sferaNew; }
            set
            {
                if (Equals(_sferaNew, value))
                    return;
                _sferaNew = value;
                IsChanged = true;
                OnPropertyChanged("SferaNew");
            }
        }

        [XmlIgnore]
        public ICommand AgeNew
        {
            get { return _ageNew; }
            set
            {
                if (Equals(_ageNew, value))
                    return;
                _ageNew = value;
                IsChanged = true;
                OnPropertyChanged("AgeNew");
            }
        }

        [XmlIgnore]
        public ICommand AgeDelete
        {
            get { return _ageDelete; }
            set
            {
                if (Equals(_ageDelete, value))
                    return;
                _ageDelete = value;
                IsChanged = true;
                OnPropertyChanged("AgeDelete");
            }
        }

        private void CategoryNewExecute()
        {
            // The new id is one above the highest present, or 0 for an empty list. For example,
            // ids 0 and 3 give 4, so gaps are never reused.
            var idcat = Categories.Count == 0 ? 0 : Categories.Max(x => x.CatId) + 1;
            var z = new Category() { CatId = (idcat) };
            Categories.Add(z);
        }

        private void CategoryDeleteExecute()
        {
            // Iterating backwards keeps the indices of not-yet-visited categories stable while
            // removing.
            for (var i = Categories.Count - 1; i >= 0; i--)
            {
                if (Categories[i].ToDelete)
                {
                    Categories.Remove(Categories[i]);
                }
            }
        }

        /// <summary>
        /// CategoryDelete is enabled only while some category is flagged ToDelete.
        /// </summary>
        private bool CanCategoryDelete()
        {
            return Categories.FirstOrDefault(x => x.ToDelete == true) != null;
        }


        private void SferaNewExecute()
        {

            // Adding the sphere triggers Sfery_CollectionChanged, which sets its Parent to this
            // study and marks the study changed.
            var z = new Sphere();
            Spheres.Add(z);
        }

        private void AgeNewExecute()
        {
            // A new bracket has From and To at 0, so its label is the unset-bracket text until the
            // bounds are edited.
            var z = new Age();
            Ages.Add(z);
        }

        private void AgeDeleteExecute()
        {
            for (int i = Ages.Count - 1; i >= 0; i--)
            {
            }


        }


        /// <summary>
        /// Reads a StudyCollection from the stream. The result comes back as object, so callers
        /// must cast it.
        /// </summary>
        public static object Load(System.IO.Stream stream)
        {
            return Load(stream, typeof(StudyCollection));
        }

        public static object Load(System.IO.Stream stream, System.Type type)
        {
            // The serializer is built for the given type, so this overload can also read other
            // root types from a stream.
            XmlSerializer serializer = new XmlSerializer(type);
            return (serializer.Deserialize(stream));
        }

        public static void Save(System.IO.Stream stream, object obj)
        {
            // Writing is handed to XmlSerialize.SerializeToStream with the object and the target
            // stream.
            XmlSerialize.SerializeToStream(obj, stream);
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion



    }
}
