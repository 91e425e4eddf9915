using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;
using BridaZa.Stuff.General.Data;
using DalbeBex.MVVM;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.Primitives;

namespace KDocuments.BridaZa.Schema.DocumentElements;

/// <summary>
/// Stopień (poziom) sfery: the tests of one age of a sphere, scored from the study's data row
/// (the result of test N is in column "A{N}_result").
/// </summary>
[Serializable]
public class Level : SchemaElementChanged
{
    /// <summary>
    /// Score classifications: PRE for zero when the sphere has a pre level, then N below the
    /// positive threshold, P below ResultHight, W otherwise.
    /// </summary>
    public const string RESULT_PRE = "PRE";
    public const string RESULT_N = "N";
    public const string RESULT_P = "P";
    public const string RESULT_W = "W";

    private string age;
    private string id;
    private string description;
    private ObservableCollection<Test> tests;
    private bool toDelete;
    private int resultPositiveWomen = 4;
    private int resultPositiveMen = 4;
    private int resultHight = 6;
    private int preTestId = -1;
    private DataRowView dataRowView;
    private int score = -1;
    private string scoreClassification = "";
    private LevelState state;
    private string titleForCardB;
    private AnalisysFunction analisysFunction;

    /// <summary>
    /// A card's own rule for scoring a level: gives the score and the state.
    /// </summary>
    public delegate void AnalisysFunction(Level level, out int score, out LevelState state);

    /// <summary>Age code (see <see cref="DocumentElements.Age.AgeCodeName"/>) the tests refer to.</summary>
    [XmlAttribute]
    public string Age { get => age; set => SetPropertyWithChanged(ref age, value); }

    [XmlAttribute]
    public string Id { get => id; set => SetPropertyWithChanged(ref id, value); }

    [XmlAttribute]
    public string Description { get => description; set => SetPropertyWithChanged(ref description, value); }

    [XmlElement("Test")]
    public ObservableCollection<Test> Tests
    {
        get => tests;
        set
        {
            if (tests != null)
            {
                foreach (var test in tests)
                    test.Parent = null;
                tests.CollectionChanged -= Tests_CollectionChanged;
            }
            SetPropertyWithChanged(ref tests, value);
            if (tests != null)
            {
                foreach (var test in tests)
                    test.Parent = this;
                tests.CollectionChanged += Tests_CollectionChanged;
            }
        }
    }

    [XmlIgnore]
    public bool ToDelete { get => toDelete; set => SetPropertyWithChanged(ref toDelete, value); }

    /// <summary>Positive-score threshold for girls.</summary>
    [XmlAttribute]
    public int ResultPositiveWomen { get => resultPositiveWomen; set => SetPropertyWithChanged(ref resultPositiveWomen, value); }

    /// <summary>Positive-score threshold for boys.</summary>
    [XmlAttribute]
    public int ResultPositiveMen { get => resultPositiveMen; set => SetPropertyWithChanged(ref resultPositiveMen, value); }

    [XmlAttribute]
    public int ResultHight { get => resultHight; set => SetPropertyWithChanged(ref resultHight, value); }

    /// <summary>Title of the level on card B.</summary>
    [XmlAttribute]
    public string TitleForCardB { get => titleForCardB; set => SetPropertyWithChanged(ref titleForCardB, value); }

    /// <summary>Id of the test asked on the pre card (PRE) of this level; -1 when none.</summary>
    [XmlAttribute]
    public int PreTestId { get => preTestId; set => SetPropertyWithChanged(ref preTestId, value); }

    /// <summary>
    /// The positive threshold for the sex of the studied patient (the boys' one when unknown).
    /// </summary>
    [XmlIgnore]
    public int ResultPositive =>
        FindParent<DocumentSchemaManager>()?.Study?.Sex == SexEnum.Female ? ResultPositiveWomen : ResultPositiveMen;

    [XmlIgnore]
    public DataRowView DataRowView
    {
        get => dataRowView;
        set
        {
            if (value == dataRowView)
                return;
            if (dataRowView != null)
                dataRowView.PropertyChanged -= DataRowView_PropertyChanged;
            dataRowView = value;
            if (dataRowView != null)
                dataRowView.PropertyChanged += DataRowView_PropertyChanged;
            RaisePropertyChanged(nameof(Comments));
            RaisePropertyChanged(nameof(DataRowView));
            AnalisysResult();
        }
    }

    /// <summary>
    /// The sphere's comment for this card, in column "{sphere type}_comments".
    /// </summary>
    [XmlIgnore]
    public string Comments
    {
        get => DataRowView?[FindParent<Sphere>()?.Type + "_comments"]?.ToString();
        set
        {
            if (DataRowView == null || string.Equals(Comments, value))
                return;
            DataRowView[FindParent<Sphere>()?.Type + "_comments"] = value;
            RaisePropertyChanged(nameof(Comments));
        }
    }

    /// <summary>
    /// Negative scores are status codes: -1 no sphere, -2 empty, -3 partly filled.
    /// </summary>
    [XmlIgnore]
    public int Score
    {
        get => score;
        private set
        {
            if (SetProperty(ref score, value))
                OnScoreChanged();
        }
    }

    [XmlIgnore]
    public string ScoreClassification
    {
        get => scoreClassification;
        private set => SetProperty(ref scoreClassification, value);
    }

    [XmlIgnore]
    public LevelState State
    {
        get => state;
        private set => SetProperty(ref state, value);
    }

    public Level()
    {
        Tests = new ObservableCollection<Test>();
    }

    public override IEnumerable<SchemaElementChanged> GetChildren()
    {
        return Tests;
    }

    private void Tests_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null)
            foreach (Test item in e.NewItems)
                item.Parent = this;
        if (e.OldItems != null)
            foreach (Test item in e.OldItems)
                item.Parent = null;
        SetIsChanged();
    }

    private void DataRowView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only the result columns of this level's tests rescore it.
        if (e.PropertyName != null && e.PropertyName.StartsWith("A") && e.PropertyName.EndsWith("_result"))
            AnalisysResult();
    }

    private void OnScoreChanged()
    {
        if (Score < 0)
            ScoreClassification = "";
        else if (Score == 0 && FindParent<Sphere>()?.HasPre == true)
            ScoreClassification = RESULT_PRE;
        else if (Score < ResultPositive)
            ScoreClassification = RESULT_N;
        else if (Score < ResultHight)
            ScoreClassification = RESULT_P;
        else
            ScoreClassification = RESULT_W;
    }

    /// <summary>
    /// Scores the level (by the card's rule when one was set): "+" counts towards the score, a blank result marks the level incomplete,
    /// any other result counts as answered.
    /// </summary>
    public void AnalisysResult()
    {
        if (analisysFunction != null && DataRowView != null)
        {
            analisysFunction(this, out var cardScore, out var cardState);
            State = cardState;
            Score = cardScore;
            OnScoreChanged();
            return;
        }
        if (FindParent<Sphere>() == null)
        {
            State = LevelState.Empty;
            Score = -1;
            return;
        }

        int positive = 0;
        int answered = 0;
        bool empty = false;
        foreach (var test in Tests)
        {
            switch (test.Result)
            {
                case "+":
                    positive++;
                    break;
                case null:
                case "":
                case " ":
                    empty = true;
                    break;
                default:
                    answered++;
                    break;
            }
        }

        if (empty)
        {
            if (positive > 0 || answered > 0)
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
            State = LevelState.Fill;
            Score = positive;
        }
        OnScoreChanged();
    }

    /// <summary>
    /// Scores the level by the card's rule from now on, instead of counting "+" results.
    /// </summary>
    public void SetNewAnalisysFunction(AnalisysFunction function)
    {
        analisysFunction = function;
        if (DataRowView != null)
            AnalisysResult();
    }

    /// <summary>
    /// The age of this level from the card's age collection (the same instance each time), or one
    /// built from the code when the level is outside a card.
    /// </summary>
    public Age GetAge()
    {
        var ages = FindParent<DocumentSchemaManager>()?.AgeCollection?.Ages;
        return ages?.FirstOrDefault(x => x.AgeCodeName == Age) ?? DocumentElements.Age.CreateByCode(Age);
    }

    /// <summary>
    /// The sphere's level for the age before this one (a low score goes back an age); null when
    /// there is none.
    /// </summary>
    public Level GetNextLevelForLowScore()
    {
        return GetSphereLevel(FindParent<DocumentSchemaManager>()?.AgeCollection?.GetLastAge(Age), -1);
    }

    /// <summary>
    /// The sphere's level for the age after this one (a high score goes on an age); null when
    /// there is none.
    /// </summary>
    public Level GetNextLevelForHightScore()
    {
        return GetSphereLevel(FindParent<DocumentSchemaManager>()?.AgeCollection?.GetNextAge(Age), 1);
    }

    /// <summary>
    /// Looks the age up among the sphere's levels; without an age collection the sphere's own
    /// order of levels decides.
    /// </summary>
    private Level GetSphereLevel(Age nextAge, int step)
    {
        var sphere = FindParent<Sphere>();
        if (sphere == null)
            return null;
        if (FindParent<DocumentSchemaManager>()?.AgeCollection?.Ages.Count > 0)
            return nextAge == null ? null : sphere.Levels.FirstOrDefault(x => x.Age == nextAge.AgeCodeName);
        var index = sphere.Levels.IndexOf(this) + step;
        return index >= 0 && index < sphere.Levels.Count ? sphere.Levels[index] : null;
    }

    public override string ToString()
    {
        return Age + "   " + base.ToString();
    }
}
