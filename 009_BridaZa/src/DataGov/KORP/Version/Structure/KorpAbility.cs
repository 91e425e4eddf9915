using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using DalbeBex;
using BridaZa.Documents;
using BridaZa.Documents.General;
using PropertyChanged;

namespace BridaZa.DataGov.KORP.Version.Structure {
    /// <summary>
    /// Odpowiednik Stage czyli poziom w znaczeniu zaleznym od Equip
    /// </summary>
    [Serializable]
    public class KorpAbility: INotifyPropertyChanged {
        private int _version;

        private string _age;

        private string _id;

        private string _korpB;
        #region Attempts

        /// <summary>
        /// Próby
        /// </summary>
        private ObservableCollection<KorpAbilityAttempt> _attempts;

        [XmlElement("row")]
        public ObservableCollection<KorpAbilityAttempt> Attempts {
            get { return _attempts; }
            set {
                if (Equals(_attempts, value)) return;
                _attempts = value;
                OnAttemptsChanged();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Attempts)));
            }
        }

        private void OnAttemptsChanged() {
            Attempts.CollectionChanged += Attempts_CollectionChanged;
        }

        private void Attempts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.NewItems != null) {
                foreach (KorpAbilityAttempt item in e.NewItems) {
                    item.Parent = this;
                }
            }

            if (e.OldItems != null) {
                foreach(KorpAbilityAttempt item in e.OldItems) {
                    item.Parent = null;
                }
            }
        }

        #endregion

        #region BadanieKORP

        private BadanieKORP _badanieKORP;

        [XmlIgnore]
        public BadanieKORP BadanieKORP {
            get { return _badanieKORP; }
            private set {
                if (Equals(_badanieKORP, value)) return;
                _badanieKORP = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AllComment)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BadanieKORP)));
            }
        }

        #endregion

        #region Sfera

        private char _sfera;

        [XmlIgnore]
        internal char Sfera {
            get { return _sfera; }
            set {
                if (_sfera == value) return;
                _sfera = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AllComment)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Sfera)));
            }
        }
        #endregion
        /// <summary>
        /// Zawiera tekst opisu odpowiadajacy (zalezny od) wieku i sfery
        /// </summary>
        [XmlIgnore]
        internal string AllComment {
            get {
                var dataRowAC = GetDataRowAC();
                if (dataRowAC == null)
                    return string.Empty;

                // ReSharper disable once PossibleNullReferenceException
                var ekR = BadanieKORP.datasetBadanie.karta_extension.FirstOrDefault(x => x.Id_karty == (int)dataRowAC["Id_karty"]);
                if (ekR == null)
                    return string.Empty;

                var line1 = (ekR["Field_1"] ?? string.Empty).ToString();
                var line2 = (ekR["Field_2"] ?? string.Empty).ToString();
                if (line1.Length > 0 && line2.Length > 0)
                    return line1 + Environment.NewLine + line2;
                return line1 + line2 == string.Empty
                    ? null
                    : (line1 + line2);
            }
        }

        #region Age
        /// <summary>
        /// Version of the korp in which the equip appeared. The first corp version is 1, there is no zero version.
        /// </summary>
        [XmlIgnore]
        public int Version { 
            get { return _version; } 
            set {
                if (_version == value) return;
                _version = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Version)));
            }
        }

        /// <summary>
        /// XMLATTRIBUTE : Age
        /// </summary>
        [XmlAttribute("age")]
        public string Age { 
            get { return _age; } 
            set {
                if (string.Equals(_age, value, StringComparison.Ordinal)) return;
                _age = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AllComment)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Age)));
            }
        }
        #endregion
        #region Id
        /// <summary>
        /// XMLATTRIBUTE : Id
        /// </summary>
        [XmlAttribute("id")]
        public string Id { 
            get { return _id; } 
            set {
                if (string.Equals(_id, value, StringComparison.Ordinal)) return;
                _id = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
            }
        }
        #endregion
        #region KorpB
        /// <summary>
        /// XMLATTRIBUTE : KorpB
        /// </summary>
        [XmlAttribute("korpB")]
        public string korpB { 
            get { return _korpB; } 
            set {
                if (string.Equals(_korpB, value, StringComparison.Ordinal)) return;
                _korpB = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(korpB)));
            }
        }
        #endregion

        internal void SetData(BadanieKORP badanieKORP, char sfera) {
            BadanieKORP = badanieKORP;
            Sfera = sfera;
        }

        internal badanieDataSet.karta_acRow GetDataRowAC() {
            return BadanieKORP.datasetBadanie.karta_ac.FirstOrDefault(x => x.Age == Age && x.Sphere == Sfera.ToString());
        }

        internal int GetResult() {
            var data = GetDataRowAC();
            if (data == null)
                return -3;
            var countEmpty = false;
            var countPositive = 0;
            var countNegative = 0;
            for (var i = 1; i <= 6; i++) {
                switch (data[$"A{i}_result"].ToString()) {
                    case "+":
                        countPositive++;
                        break;
                    case "":
                    case " ":
                        countEmpty = true;
                        break;
                    default:
                        countNegative++;
                        break;
                }
            }

            if (countEmpty) {
                if (countNegative > 0 || countPositive > 0) 
                    return -2;
                return -1;
            }

            return countPositive;
        }

        public bool GetResultPositiveAt(int attemptNumber) {
            var data = GetDataRowAC();
            if (data == null) 
                throw new Exception("Stage.GetResultPositiveAt: Niepoprawna definicja wieku lub brak danych");
            return data[$"A{attemptNumber.ToString()}_result"].ToString() == "+";
        }

        [XmlIgnore]
        internal KorpSfera Parent {
            get { return _korpSfera; }
            set {
                if (Equals(_korpSfera, value)) return;
                _korpSfera = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Parent)));
            }
        }
        public KorpAbilityAttempt GetAttempt(string attempt) {
            return Attempts.FirstOrDefault(x => x.Attempt.Substring(0, Math.Min(x.Attempt.Length,2)) == attempt.Substring(0, Math.Min(attempt.Length,2)));
        }

        private KorpSfera _korpSfera;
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
