/*
 * Models one level of a sphere: its test definitions, its score thresholds and a live result
 * computed from a bound data row. When DataRowView is set, or when a column of that row whose name
 * starts with the parent sphere's Type changes, AnalisysResult reads the answer columns and sets
 * State and Score. Score then derives ScoreClassification from ResultPositive, ResultHight and the
 * study's StudyHasPre. Nearly every setter sets IsChanged to true. A true value climbs to the
 * parent Sphere, while a false value is pushed down to each test. Tests added to or removed from
 * the list get their Parent set or cleared.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Input;
using DalbeBex.MVVM;
using DalbeBex.Common;
using DalbeBex.Common.Xml;

namespace KDocuments.BridaZa.Schema.Study
{
    /// <summary>
    /// Stopnie/poziomy 
    /// </summary>
    [Serializable]
    public class Level : INotifyPropertyChanged
    {
        /// <summary>
        /// These codes are the values OnScoreChanged stores in ScoreClassification. PRE is for a
        /// zero score when the study has a pre stage; N, P and W follow by rising thresholds.
        /// </summary>
        public const string RESULT_PRE = "PRE";
        public const string RESULT_N = "N";
        public const string RESULT_P = "P";
        public const string RESULT_W = "W";

        /// <summary>
        /// Wiek do którego odnoszą się testy
        /// </summary>
        [XmlAttribute]
        public string Age
        {
            get { return _age; }
            set
            {
                if (string.Equals(_age, value, System.StringComparison.Ordinal))
                    return;
                _age = value;
                IsChanged = true;
                OnPropertyChanged("Age");
            }
        }

        /// <summary>
        /// Identyfikator sfery 
        /// </summary>
        [XmlAttribute]
        public string Id
        {
            get { return _id; }
            set
            {
                if (string.Equals(_id, value, System.StringComparison.Ordinal))
                    return;
                _id = value;
                IsChanged = true;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Definicja Sfery 
        /// </summary>
        [XmlAttribute]
        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, System.StringComparison.Ordinal))
                    return;
                _description = value;
                IsChanged = true;
                OnPropertyChanged("Description");
            }
        }






        /// <summary>
        /// Lista Definicji Testow 
        /// </summary>
        [XmlElement("Test")]
        public ObservableCollection<Test> Tests
        {
            get { return this._tests; }
            set
            {
                if (object.Equals(_tests, value))
                    return;
                _tests = value;
                IsChanged = true;
                OnPropertyChanged("Tests");
            }
        }

        /// <summary>
        /// Pole oznaczone do usunięcia
        /// </summary>
        [XmlIgnore]
        public Boolean ToDelete
        {
            get { return _toDelete; }
            set
            {
                if (_toDelete == value)
                    return;
                _toDelete = value;
                IsChanged = true;
                OnPropertyChanged("ToDelete");
            }
        }

        /// <summary>
        /// Rodzic
        /// </summary>
        [XmlIgnore]
        public Sphere Parent
        {
            get { return _parent; }
            set
            {
                if (object.Equals(_parent, value))
                    return;
                _parent = value;
                IsChanged = true;
                // Comments reads a column named after the parent's Type, so a new parent changes
                // which column it shows.
                OnPropertyChanged("Comments");
                OnPropertyChanged("Parent");
            }
        }

        /// <summary>
        /// With these defaults, scores 0 to 3 classify as N, 4 and 5 as P, and 6 and above as W.
        /// </summary>
        private int _resultPositive = 4;
        private int _resultHight = 6;

        /// <summary>
        /// Wynik pozytywny 
        /// </summary>
        [XmlAttribute]
        public int ResultPositive
        {
            get { return _resultPositive; }
            set
            {
                if (_resultPositive == value)
                    return;
                _resultPositive = value;
                IsChanged = true;
                OnPropertyChanged("ResultPositive");
            }
        }
        /// <summary>
        /// Wynik wysoki 
        /// </summary>
        [XmlAttribute]
        public int ResultHight
        {
            get { return _resultHight; }
            set
            {
                if (_resultHight == value)
                    return;
                _resultHight = value;
                IsChanged = true;
                OnPropertyChanged("ResultHight");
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
                OnIsChangedChanged();
                OnPropertyChanged("IsChanged");
            }
        }

        /// <summary>
        /// A false value cascades to each test in Tests, which the constructor makes non-null. A
        /// true value marks the parent sphere, so a change anywhere in the level also flags the
        /// sphere above it.
        /// </summary>
        private void OnIsChangedChanged()
        {
            if (!IsChanged)
                foreach (var test in Tests)
                {
                    test.IsChanged = IsChanged;
                }
            else if (Parent != null)
                Parent.IsChanged = IsChanged;
        }

        [XmlIgnore]
        public string Comments
        {
            // The column name is Parent.Type plus "_comments"; with no parent it is just
            // "_comments". DataRowView must be set before this is read.
            get { return (DataRowView[Parent?.Type + "_comments"].ToString()); }
            set
            {
                if (string.Equals(Comments, value))
                    return;
                if (value != DataRowView[Parent?.Type + "_comments"].ToString())
                {
                    DataRowView[Parent?.Type + "_comments"] = value;
                }
                IsChanged = true;
                OnPropertyChanged("Comments");
            }
        }
        #region PropertyChnanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Wyniki

        /// <summary>
        /// -1 means not analysed. AnalisysResult also uses -2 for an empty row and -3 for a partly
        /// filled one. Only scores of 0 or more get a classification.
        /// </summary>
        private int _score = -1;

        private string _scoreClassification = "";

        [XmlIgnore]
        public int Score
        {
            get { return _score; }
            private set
            {
                if (_score == value)
                    return;

                _score = value;
                IsChanged = true;
                OnScoreChanged();
                OnPropertyChanged("Score");
            }
        }

        private void OnScoreChanged()
        {
            // With the default thresholds: Score 0 gives PRE when StudyHasPre is true and N
            // otherwise; 3 gives N, 5 gives P and 6 gives W. Negative scores clear the
            // classification. StudyHasPre is reached through Parent.Parent, the sphere's study.
            if (Score >= 0)
            {
                if (Score == 0 && Parent.Parent.StudyHasPre == true)
                {
                    ScoreClassification = RESULT_PRE;
                }
                else if (Score < ResultPositive)
                {
                    ScoreClassification = RESULT_N;
                }
                else if (Score < ResultHight)
                {
                    ScoreClassification = RESULT_P;
                }
                else
                {
                    ScoreClassification = RESULT_W;
                }
            }
            else
            {
                ScoreClassification = "";
            }
        }

        /// <summary>
        /// Klasyfikacja wyniku 
        /// </summary>
        [XmlIgnore]
        public string ScoreClassification
        {
            get { return _scoreClassification; }
            private set
            {
                if (string.Equals(_scoreClassification, value, System.StringComparison.Ordinal))
                    return;
                _scoreClassification = value;
                IsChanged = true;
                OnPropertyChanged("ScoreClassification");
            }
        }
        #endregion

        System.Data.DataRowView _dataRowView;

        [XmlIgnore]
        public System.Data.DataRowView DataRowView
        {
            get { return _dataRowView; }
            set
            {
                if (value == _dataRowView)
                    return;
                // The handler is moved from the old row to the new one, so only edits in the bound
                // row trigger analysis. The result is then recomputed at once for the new row.
                if (_dataRowView != null)
                {
                    _dataRowView.PropertyChanged -= _dataRowView_PropertyChanged;
                }
                _dataRowView = value;
                IsChanged = true;
                OnPropertyChanged("Comments");
                OnPropertyChanged("DataRowView");
                // A null row gets no subscription; the old handler has already been removed.
                if (_dataRowView != null)
                    _dataRowView.PropertyChanged += _dataRowView_PropertyChanged;
                AnalisysResult();
            }
        }

        void _dataRowView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only row properties whose leading part, taken by SubstringWE over Parent.Type.Length
            // characters, equals Parent.Type cause a new analysis. Edits to other columns are
            // ignored.
            if (Parent == null || UniversalFunctions.SubstringWE(e.PropertyName, 0, Parent.Type.Length) != Parent.Type)
                return;
            AnalisysResult();
        }

        /// <summary>
        /// Goes through the answer columns Type1, Type2 and so on, up to Tests.Count. "+" counts
        /// toward w, which becomes the score. Blank, a single space, null or a missing column marks
        /// empty questions. Any other value counts toward wynik. With three tests answered "+",
        /// "x", "+": w is 2 and there are no blanks, so State is Fill and Score is 2. With "+", "",
        /// "+" the result is NoComplete and -3; with all answers blank it is Empty and -2.
        /// </summary>
        private void AnalisysResult()
        {
            int w = 0;
            int wynik = 0;
            bool pytania_puste = false;
            if (Parent == null)
            {
                State = LevelState.Empty;
                Score = -1;
                return;
            }

            // An empty age column sets Empty and -2 first. The loop below still runs, and its
            // outcome replaces both.
            if (string.IsNullOrEmpty(Convert.ToString(GetValueFromRow(DataRowView, Parent.Type + "_age"))))
            {
                State = LevelState.Empty;
                Score = -2;
            }

            for (int i = 0; i < Tests.Count; i++)
            {
                // A value that is not a string, such as DBNull, becomes null through the as cast
                // and counts as blank.
                switch (GetValueFromRow(DataRowView, Parent.Type + (i + 1)) as string)
                {
                    case "+":
                        w++;
                        break;
                    case "":
                    case " ":
                    case null:
                        pytania_puste = true;
                        break;
                    default:
                        wynik++;
                        break;
                }
            }
            if (pytania_puste)
            {
                if (wynik > 0 || w > 0)
                {
                    State = LevelState.NoComplete;
                    Score = -3;
                }
                else
                {
                    State = LevelState.Empty;
                    Score = -2;
                }
            }
            else
            {
                // State is assigned before Score, so handlers of the Score notification already
                // see the new State.
                State = LevelState.Fill;
                Score = w;
            }
        }

        private object GetValueFromRow(System.Data.DataRowView row, string ColumnName)
        {
            // A null row or a missing column gives null, which the answer loop treats as a blank
            // answer.
            if (row == null || !row.DataView.Table.Columns.Contains(ColumnName))
                return null;
            return row[ColumnName];
        }

        private LevelState _state;
        /// <summary>
        /// Stan Sfery 
        /// </summary>
        [XmlIgnore]
        public LevelState State
        {
            get { return _state; }
            private set
            {
                if (_state == value)
                    return;
                _state = value;
                IsChanged = true;
                OnPropertyChanged("State");
            }
        }



        /// <summary>
        /// Komenda dodajaca nowy wiersz do definicji sfery
        /// </summary>
        [XmlIgnore]
        public ICommand RowNew
        {
            get { return _rowNew; }
            set
            {
                if (Equals(_rowNew, value))
                    return;
                _rowNew = value;
                IsChanged = true;
                OnPropertyChanged("RowNew");
            }
        }

        /// <summary>
        /// Komenda usuwajaca zaznaczone wiersze z definicji sfery
        /// </summary>
        [XmlIgnore]
        public ICommand RowDelete
        {
            get { return _rowDelete; }
            set
            {
                if (Equals(_rowDelete, value))
                    return;
                _rowDelete = value;
                IsChanged = true;
                OnPropertyChanged("RowDelete");
            }
        }

        /// <summary>
        /// Adds a block of six tests numbered 1 to 6, with positions Elem1 to Elem6. Each add
        /// triggers Tests_CollectionChanged, which sets that test's Parent to this level.
        /// </summary>
        private void RowNewExecute()
        {
            for (int i = 1; i < 7; i++)
            {
                Tests.Add(new Test() { GrId = i, Pos = "Elem" + i });
            }

        }

        private void RowDeleteExecute()
        {
            // Iterating backwards keeps the indices of not-yet-visited tests stable while items
            // are removed.
            for (var i = Tests.Count - 1; i >= 0; i--)
            {
                if (Tests[i].ToDelete)
                {
                    Tests.Remove(Tests[i]);
                }
            }
        }

        /// <summary>
        /// RowDelete is enabled only while at least one test is flagged ToDelete.
        /// </summary>
        private bool CanRowDelete()
        {
            return Tests.FirstOrDefault(x => x.ToDelete == true) != null;
        }

        /// <summary>
        /// Tests and both commands are assigned through their setters, so a new level starts with
        /// IsChanged true. The collection handler is attached only to this first collection; a
        /// collection assigned later through Tests gets none.
        /// </summary>
        public Level()
        {
            this.Tests = new ObservableCollection<Schema.Study.Test>();

            RowNew = new RelayCommand(RowNewExecute);
            RowDelete = new RelayCommand(RowDeleteExecute, CanRowDelete);

            Tests.CollectionChanged += Tests_CollectionChanged;
        }


        /// <summary>
        /// Keeps each test's Parent pointing at the level whose list holds it; removed tests get
        /// null.
        /// </summary>
        private void Tests_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (Test newItem in e.NewItems)
                {
                    newItem.Parent = this;
                }

            if (e.OldItems != null)
                foreach (Test newItem in e.OldItems)
                {
                    newItem.Parent = null;
                }

        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        private string _age;
        private string _id;
        private string _description;
        private ObservableCollection<Test> _tests;
        private bool _toDelete;
        private Sphere _parent;
        private bool _isChanged;
        private ICommand _rowNew;
        private ICommand _rowDelete;
    }
}
