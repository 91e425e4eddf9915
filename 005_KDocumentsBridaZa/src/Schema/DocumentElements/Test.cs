/*
 * One test entry in a level of a sphere. Its XML attributes describe the test, while Result and
 * Notes live outside the XML in the parent level's DataRowView, in columns named from Id. Attempt,
 * Category and NotesFromOtherCard are found through FindParent, so they need a parented tree, and
 * setters re-raise the derived values they affect. Helpers pick the same-group test in the level
 * chosen for a low or high score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.Primitives;

namespace KDocuments.BridaZa.Schema.DocumentElements;

public class Test : SchemaElementChanged
{
    private int id;
    private string attemptType;
    private string description;
    private string attention;
    private string tools;
    private string perform;
    private string rating;
    private string position;
    private string skill;
    private string acceptingKeyForResult;
    private bool toDelete;

    public Test()
    {
    }

    /// <summary>
    /// Both ids start at -1, so a new test matches no category; the first category created gets
    /// CatId 0.
    /// </summary>
    private int idCategory = -1;
    private int idGroup = -1;

    [XmlAttribute]
    public int Id
    {
        get => id;
        // Attempt is built from Id, so it is re-raised here.
        set => this.SetPropertyWithChanged(ref id, value, () => { RaisePropertyChanged(nameof(Attempt)); },
            nameof(Id));
    }

    [XmlAttribute]
    public string AttemptType
    {
        get => attemptType;
        set => this.SetPropertyWithChanged(ref attemptType, value, nameof(AttemptType));
    }

    [XmlAttribute]
    public string Description
    {
        get => description;
        set => this.SetPropertyWithChanged(ref description, value, nameof(Description));
    }

    [XmlAttribute]
    public string Attention
    {
        get => attention;
        set => this.SetPropertyWithChanged(ref attention, value, nameof(Attention));
    }

    [XmlAttribute]
    public string Tools
    {
        get => tools;
        set => this.SetPropertyWithChanged(ref tools, value, nameof(Tools));
    }

    [XmlAttribute]
    public string Perform
    {
        get => perform;
        set => this.SetPropertyWithChanged(ref perform, value, nameof(Perform));
    }

    [XmlAttribute]
    public string Rating
    {
        get => rating;
        set => this.SetPropertyWithChanged(ref rating, value, nameof(Rating));
    }


    [XmlAttribute]
    public string Position
    {
        get => position;
        set => this.SetPropertyWithChanged(ref position, value, nameof(Position));
    }

    [XmlAttribute]
    public string AcceptingKeyForResult
    {
        get => acceptingKeyForResult;
        set => this.SetPropertyWithChanged(ref acceptingKeyForResult, value, nameof(AcceptingKeyForResult));
    }

    [XmlAttribute]
    public string Skill
    {
        get => skill;
        set => this.SetPropertyWithChanged(ref skill, value, nameof(Skill));
    }

    [XmlAttribute]
    public int IdCategory
    {
        get => idCategory;
        // Category is looked up by this id, so it is re-raised.
        set => this.SetPropertyWithChanged(ref idCategory, value, () => RaisePropertyChanged(nameof(Category)),
            nameof(IdCategory));
    }

    [XmlAttribute]
    public int IdGroup
    {
        get => idGroup;
        set => this.SetPropertyWithChanged(ref idGroup, value, nameof(IdGroup));
    }

    /// <summary>
    /// Sphere Type then Id: Type "X" and Id 12 give "X12"; needs a Sphere ancestor.
    /// </summary>
    [XmlIgnore] public string Attempt => $"{FindParent<Sphere>().Type}{Id}";

    [XmlIgnore]
    public bool ToDelete
    {
        get => toDelete;
        set => this.SetPropertyWithChanged(ref toDelete, value, nameof(ToDelete));
    }

    public static List<string> Rodzaj = new() { "Z", "O", "O W*", "W", "Z G" };
    [XmlIgnore]
    public Category Category
    {
        // Looks up the manager's categories on each read; the setter stores only CatId.
        get => FindParent<DocumentSchemaManager>().CategoryCollection?.Categories?.FirstOrDefault(x =>
            x.CatId == IdCategory);
        set => IdCategory = value.CatId;
    }

    [XmlIgnore]
    public virtual string Result
    {
        get
        {
            // Column name is A plus Id plus _result, e.g. A7_result for Id 7; no row, a non-string
            // value or blank text all give null.
            if (FindParent<Level>()?.DataRowView == null)
                return null!;
            return FindParent<Level>().DataRowView?[$"A{Id.ToString()}_result"] is string res && !string.IsNullOrWhiteSpace(res)
                ? res
                : null!;
        }
        set
        {
            // Without a level row the write is dropped.
            if (FindParent<Level>()?.DataRowView == null)
                return;
            FindParent<Level>().DataRowView[$"A{Id.ToString()}_result"] = value;
        }
    }

    [XmlIgnore]
    public virtual string Notes
    {
        get
        {
            // Same lookup as Result, using the _notes column.
            if (FindParent<Level>()?.DataRowView is null)
                return null;
            return FindParent<Level>().DataRowView[$"A{Id.ToString()}_notes"] is string res && !string.IsNullOrWhiteSpace(res)
                ? res
                : null!;
        }
        set
        {
            if (FindParent<Level>()?.DataRowView is null)
                return;
            FindParent<Level>().DataRowView[$"A{Id.ToString()}_notes"] = value;
            RaisePropertyChanged(nameof(Notes));
            RaisePropertyChanged(nameof(NotesFromOtherCard));
        }
    }

    [XmlIgnore]
    public string NotesFromOtherCard
    {
        get
        {
            // Gathers non-blank notes for this Id from every other level of the sphere, skipping
            // the test's own level and levels with no row, as "AgeName: note" lines; two such
            // levels give two lines joined by NewLine, none give an empty string.
            var listStrings = new List<string>();
            foreach (var level in FindParent<Sphere>().Levels)
            {
                if (level == Parent)
                    continue;

                if (level?.DataRowView is null)
                    continue;
                var r = level.DataRowView[$"A{Id.ToString()}_notes"];
                if (r is string res && !string.IsNullOrWhiteSpace(res))
                    listStrings.Add(level.GetAge().AgeName + ": " + res);
            }

            return string.Join(Environment.NewLine, listStrings);
        }
    }

    protected override void OnParentChanged()
    {
        // A new parent may mean a different sphere and thus a different Attempt.
        RaisePropertyChanged(nameof(Attempt));
    }

    public Test GetNextTestInThisSameGroupForLowScore()
    {
        // The level decides which level follows; the first test there with the same IdGroup is
        // returned, or null if there is no level or match.
        var lev = FindParent<Level>().GetNextLevelForLowScore();
        return lev?.Tests.FirstOrDefault(x => x.IdGroup == IdGroup);
    }

    public Test GetNextTestInThisSameGroupForHightScore()
    {
        // High-score counterpart of the method above.
        var lev = FindParent<Level>().GetNextLevelForHightScore();
        return lev?.Tests.FirstOrDefault(x => x.IdGroup == IdGroup);
    }

    public Test CopyBody()
    {
        var t = new Test();
        // Copies every public property marked XmlAttribute directly, ignoring inherited marks, so
        // ids and text fields carry over but ToDelete does not.
        foreach (var propertyInfo in GetType().GetProperties().Where(x => x.IsDefined(typeof(XmlAttributeAttribute), false)))
        {
            propertyInfo.SetValue(t, propertyInfo.GetValue(this));
        }
        return t;
    }

    public void Refresh()
    {
        // Re-raises values read through other objects, which can change without this test being
        // told.
        RaisePropertyChanged(nameof(NotesFromOtherCard));
        RaisePropertyChanged(nameof(Attempt));
    }

    public override string ToString()
    {
        // Uses Attempt, so it too needs a Sphere ancestor.
        return Attempt + "   "+ base.ToString();
    }
}
