/*
 * Holds one XML-serialized ability entry. Its age, id and korpB attributes and its repeated row
 * elements map to properties that raise PropertyChanged only on a real change. Assigning Attempts
 * hooks the new collection, so attempts added later get this object as Parent and removed ones
 * lose it. SetData attaches a DataRowView and a prefix character. GetResult and
 * GetResultPositiveAt then read the columns prefix+"_age" and prefix+1 to prefix+6, so SetData
 * must be called before either. AllComment joins the row's comments1 and comments2 columns.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using CSharpClasses;


namespace BridaZa.DataGov.KORP.Structure
{
    [Serializable]
    public class KorpAbility : INotifyPropertyChanged
    {
        private int _version;
        private string _age;
        private string _id;
        private string _korpB;
        private ObservableCollection<KorpAbilityAttempt> _attempts;

        /// <summary>
        /// Kept out of the XML, so a deserialized object starts with Version 0.
        /// </summary>
        [XmlIgnore]
        public int Version
        {
            get { return _version; }
            set
            {
                if (_version == value) return;
                _version = value;
                OnPropertyChanged("Version");
            }
        }

        [XmlAttribute("age")]
        public string Age
        {
            get { return _age; }
            set
            {
                if (string.Equals(_age, value, StringComparison.Ordinal))
                    return;
                _age = value;
                OnPropertyChanged("Age");
            }
        }

        [XmlAttribute("id")]
        public string Id
        {
            get { return _id; }
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal))
                    return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        [XmlAttribute("korpB")]
        public string korpB
        {
            get { return _korpB; }
            set
            {
                if (string.Equals(_korpB, value, StringComparison.Ordinal))
                    return;
                _korpB = value;
                OnPropertyChanged("korpB");
            }
        }

        [XmlElement("row")]
        public ObservableCollection<KorpAbilityAttempt> Attempts
        {
            get { return _attempts; }
            set
            {
                // Assigning the same instance again returns here, so the handler is not attached
                // to it twice.
                if (Equals(_attempts, value)) return;
                _attempts = value;
                OnAttemptsChanged();
                OnPropertyChanged("Attempts");
            }
        }

        private void OnAttemptsChanged()
        {
            // Only items added after assignment get their Parent set; attempts already in the
            // assigned collection are left as they were.
            Attempts.CollectionChanged += Attempts_CollectionChanged;
        }

        private void Attempts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Each added item must be a KorpAbilityAttempt, or the cast throws.
            if (e.NewItems != null)
            {
                foreach (var op in e.NewItems)
                {
                    ((KorpAbilityAttempt)op).Parent = this;
                }
            }
            // Clear raises a Reset event with no OldItems, so attempts removed that way keep this
            // object as Parent.
            if (e.OldItems != null)
            {
                foreach (var op in e.OldItems)
                {
                    ((KorpAbilityAttempt)op).Parent = null;
                }
            }

        }


        private DataRowView _dataRow;

        [XmlIgnore]
        public DataRowView DataRow
        {
            get { return _dataRow; }
            private set
            {
                if (Equals(_dataRow, value)) return;
                _dataRow = value;
                // AllComment is computed from DataRow, so a new row also announces a new
                // AllComment.
                OnPropertyChanged("AllComment");
                OnPropertyChanged("DataRow");
            }
        }

        private char _sfera;

        [XmlIgnore]
        internal char Sfera
        {
            get { return _sfera; }
            set
            {
                if (_sfera == value) return;
                _sfera = value;
                OnPropertyChanged("Sfera");
            }
        }

        [XmlIgnore]
        internal string AllComment
        {
            get
            {
                // With no row this returns "". If both columns are empty it returns null. Example:
                // comments1 "a" and comments2 "b" give "a", a newline, then "b". With comments1
                // "a" and comments2 empty, the result is just "a". DBNull cells turn into ""
                // through ToString.
                if (DataRow == null) return "";
                string comments1 = (DataRow["comments1"] ?? string.Empty).ToString();
                string comments2 = (DataRow["comments2"] ?? string.Empty).ToString();
                if (comments1.Length > 0 && comments2.Length > 0)
                    return comments1 + Environment.NewLine + comments2;
                if (comments1 + comments2 == string.Empty) return null;

                return comments1 + comments2;

            }

        }

        private KorpSfera _parent;

        [XmlIgnore]
        internal KorpSfera Parent
        {
            get { return _parent; }
            set
            {
                if (Equals(_parent, value)) return;
                _parent = value;
                OnPropertyChanged("Parent");
            }
        }


        internal void SetData(DataRowView row,char sfera)
        {
            DataRow = row;
            Sfera = sfera;
        }

        /// <summary>
        /// Obliczanie wyniku przed wczesniejszymi testami, obslugujac tez braki itp
        /// </summary>
        /// <returns>WYnik. Minus -1 oznacza brak wyniku (ew. wszystkie braki), -2 oznacza braki i wyniki do tego</returns>
        internal int GetResult()
        {
            if (DataRow == null) return -3;
            // A Sfera with no matching "_age" column throws instead of returning a code.
            if (DataRow.DataView.Table.Columns.IndexOf(Sfera + "_age") < 0) throw new Exception("Stage.GetResult: Podana sfera jest niepoprawna.");
            if (DataRow[Sfera + "_age"] == null) return -3;
            bool flagaBrak = false;
            int wynik = 0;
            int wynikinne = 0;
            // Reads columns Sfera+1 to Sfera+6. Example with Sfera 'a': "+" in five cells and "-"
            // in one gives 5. If only one of the six cells is blank, the result is -2. Six blanks
            // give -1. Any non-blank value other than "+" counts as another result and adds
            // nothing to the score.
            for (int i = 1; i <= 6; i++)
            {
                switch (DataRow[Sfera.ToString() + i].ToString())
                {
                    case "+":
                        wynik++;
                        break;
                    case "":
                    case " ":
                        flagaBrak = true;
                        break;
                    default:
                        wynikinne++;
                        break;

                }
            }
            // -3 means no row or age, -1 means every cell is blank, -2 means blanks mixed with
            // answers, and 0 to 6 is the count of "+".
            if (flagaBrak)
            {
                if (wynikinne > 0 || wynik > 0)
                {
                    return -2;//braki i wyniki
                }
                else
                {
                    return -1;//braki
                }
            }
            else
            {
                return wynik;//OK
            }
        }

        public bool GetResultPositiveAt(int attemptNumber)
        {
            // Unlike GetResult, missing data here throws rather than returning a code.
            if (DataRow == null || (DataRow.DataView.Table.Columns.IndexOf(Sfera + "_age") < 0 || DataRow[Sfera + "_age"] == null))
                throw new Exception("Stage.GetResultPositiveAt: Niepoprawna definicja wieku lub brak danych");

            // For example, Sfera 'a' with attemptNumber 3 reads column "a3"; only an exact "+"
            // counts as positive.
            return (DataRow[Sfera + attemptNumber.ToString()].ToString() == "+");
        }


        public KorpAbilityAttempt GetAttempt(string attempt)
        {
            // Matches on the first two characters of each string, or the whole string if shorter.
            // For example, "12x" matches an attempt named "12abc". Returns null when nothing
            // matches.
            return Attempts.FirstOrDefault(x => x.Attempt.Substring(0, Math.Min(x.Attempt.Length, 2)) == attempt.Substring(0, Math.Min(attempt.Length, 2)));
        }

        /// <summary>
        /// A public parameterless constructor is needed by XmlSerializer; Attempts stays null until
        /// assigned.
        /// </summary>
        public KorpAbility() { }

        #region INotifyPropertyChanged
        /// <summary>
        /// See <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/>.
        /// </summary>
        [field: NonSerializedAttribute()]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Property name string.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copies the delegate to a local, so a handler removed between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler temp = PropertyChanged;
            if (temp != null)
            {
                temp(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
