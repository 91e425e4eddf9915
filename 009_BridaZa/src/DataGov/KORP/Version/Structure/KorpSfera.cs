using DalbeBex.Common.Xml;
using PropertyChanged;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml.Serialization;
using BridaZa.Documents;
using BridaZa.Documents.General;

namespace BridaZa.DataGov.KORP.Version.Structure {
    [Serializable]
    [XmlRoot("Sfera")]
    public class KorpSfera : INotifyPropertyChanged {
        #region Type

        private string _type;

        /// <summary>
        ///  Nazwa skrócona sfery: v=myślenie wizualne, s=myślenie koncepcyjne, p=podejście na plus, s=strategia spostrzegania
        /// </summary>
        [XmlAttribute("type")]
        public string TypeStr {
            get { return _type; }
            set {
                if (string.Equals(_type, value, StringComparison.Ordinal)) return;
                _type = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Type)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TypeStr)));
            }
        }

        /// <summary>  Nazwa skrócona sfery: v=myślenie wizualne, s=myślenie koncepcyjne
        /// </summary>
        [XmlIgnore] public char Type {
            get { return Convert.ToChar(TypeStr); }
            set {
                if (TypeStr != null && Type == value)
                    return;

                TypeStr = value.ToString();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Type)));
            }
        }

        #endregion

        #region Title

        private string _title;

        [XmlAttribute("title")]
        public string Title {
            get { return _title; }
            set {
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        #endregion

        #region Groups

        private ObservableCollection<Group> _groups;

        [XmlArray("Groups")]
        [XmlArrayItem("Group")]
        public ObservableCollection<Group> Groups {
            get { return _groups; }
            set {
                if (Equals(_groups, value)) return;
                _groups = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Groups)));
            }
        }

        #endregion

        #region Categories

        private ObservableCollection<KorpCategory> _categories;

        [XmlArray("Categories")]
        [XmlArrayItem("Category")]
        public ObservableCollection<KorpCategory> Categories {
            get { return _categories; }
            set {
                if (Equals(_categories, value)) return;
                _categories = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Categories)));
            }
        }

        #endregion

        #region Equip

        private ObservableCollection<KorpAbility> _ability;

        [XmlElement("stage")]
        public ObservableCollection<KorpAbility> Ability {
            get { return _ability; }
            set {
                if (Equals(_ability, value)) return;
                _ability = value;
                OnAbilityChanged();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Ability)));
            }
        }

        private void OnAbilityChanged() {
            Ability.CollectionChanged += Ability_CollectionChanged;
        }

        public KorpAbility GetAbility(string age, int version = -1) {
            if (Ability == null) return null;
            // ReSharper disable once LoopCanBePartlyConvertedToQuery
            foreach (var ability in Ability) {
                if (ability.Age != age) continue;
                if (ability.Sfera != Type)
                    ability.SetData(null, Type);
                return ability;
            }

            return null;
        }

        #endregion

        public KorpSfera() {

        }
        public KorpSfera(char type) {
            Type = type;
        }

        private void Ability_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.NewItems != null) {
                foreach (KorpAbility item in e.NewItems) {
                    item.Sfera = Type;
                    item.Parent = this;
                }
            }

            if (e.OldItems != null) {
                foreach(KorpAbility item in e.OldItems) {
                    item.Parent = null;
                }
            }
        }

        public static void Save(KorpSfera sfera, string filename) {
            var xml = XmlSerialize.SerializeToString(sfera);

            using (var outputFile = new System.IO.StreamWriter(filename)) {
                outputFile.WriteLine(xml);
            }
        }

        public static KorpSfera Load(string name) {
            using (var stream = DocumentVersions.StreamFromResource(name, typeof(KorpSfera)))
                return XmlSerialize.Deserialize<KorpSfera>(stream);
        }

        [field: DoNotNotify]
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.CompilerGenerated()]
        [System.CodeDom.Compiler.GeneratedCode("PropertyChanged.Fody", "4.1.0.0")]
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            var propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, eventArgs);
            }
        }
    }
}
