/*
 * Sphere is an XML-serializable schema element that holds string and flag attributes plus a
 * collection of Level children. It keeps every Level's Parent pointing back at it in two ways:
 * when the Levels collection is replaced, and when items are added to or removed from it. Any add
 * or remove also marks the sphere changed. Two commands let a view append a blank Level or remove
 * the levels flagged ToDelete. Type's setter hands OnTypeChanged to the base helper, which
 * refreshes the tests under the levels.
 */
using DalbeBex.MVVM;

using KDocuments.BridaZa.Schema.Primitives;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;

namespace KDocuments.BridaZa.Schema.DocumentElements;

[Serializable]
[XmlRoot("Sphere")]
public class Sphere : SchemaElementChanged
{
    private string type;

    private string title;

    private string titlePD;

    private string titlePDLevel;

    /// <summary>
    /// The three answer texts start as empty strings, while the title fields start as null.
    /// </summary>
    private string cardPDAnswerPositive = string.Empty;

    private string cardPDAnswerNeutral = string.Empty;

    private string cardPDAnswerNegative = string.Empty;

    private bool showScore = false;

    private bool hasPre = false;

    private bool canCreateCardD = false;

    private bool canUpResult = false;

    /// <summary>
    /// UseInTherapy is the only flag that defaults to true.
    /// </summary>
    private bool useInTherapy = true;

    private ObservableCollection<Level> levels;

    private string filename;

    private readonly ICommand levelNew;

    private readonly ICommand levelDelete;

    [XmlAttribute]
    public string warnings;

    [XmlAttribute]
    public string Type
    {
        get
        {
            return type;
        }
        set
        {
            SetPropertyWithChanged(ref type, value, OnTypeChanged);
        }
    }

    [XmlAttribute]
    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            SetPropertyWithChanged(ref title, value);
        }
    }

    [XmlAttribute]
    public string Title_PD
    {
        get
        {
            return titlePD;
        }
        set
        {
            SetPropertyWithChanged(ref titlePD, value);
        }
    }

    [XmlAttribute]
    public string Title_PD_level
    {
        get
        {
            return titlePDLevel;
        }
        set
        {
            SetPropertyWithChanged(ref titlePDLevel, value);
        }
    }

    [XmlAttribute]
    public string CardPD_AnswerNegative
    {
        get
        {
            return cardPDAnswerNegative;
        }
        set
        {
            SetPropertyWithChanged(ref cardPDAnswerNegative, value);
        }
    }

    [XmlAttribute]
    public string CardPD_AnswerPositive
    {
        get
        {
            return cardPDAnswerPositive;
        }
        set
        {
            SetPropertyWithChanged(ref cardPDAnswerPositive, value);
        }
    }

    [XmlAttribute]
    public string CardPD_AnswerNeutral
    {
        get
        {
            return cardPDAnswerNeutral;
        }
        set
        {
            SetPropertyWithChanged(ref cardPDAnswerNeutral, value);
        }
    }

    [XmlAttribute]
    public bool ShowScore
    {
        get
        {
            return showScore;
        }
        set
        {
            SetPropertyWithChanged(ref showScore, value);
        }
    }

    [XmlAttribute]
    public bool HasPre
    {
        get
        {
            return hasPre;
        }
        set
        {
            SetPropertyWithChanged(ref hasPre, value);
        }
    }

    [XmlAttribute]
    public bool CanCreateCardD
    {
        get
        {
            return canCreateCardD;
        }
        set
        {
            SetPropertyWithChanged(ref canCreateCardD, value);
        }
    }

    [XmlAttribute]
    public bool CanUpResult
    {
        get
        {
            return canUpResult;
        }
        set
        {
            SetPropertyWithChanged(ref canUpResult, value);
        }
    }

    [XmlAttribute]
    public bool UseInTherapy
    {
        get
        {
            return useInTherapy;
        }
        set
        {
            SetPropertyWithChanged(ref useInTherapy, value);
        }
    }

    [XmlElement("Level")]
    public ObservableCollection<Level> Levels
    {
        get
        {
            return levels;
        }
        set
        {
            // Before the swap, the old levels lose their Parent and the old collection is
            // unsubscribed, so later edits to it no longer reach this sphere.
            if (levels != null)
            {
                foreach (Level schemaLevel in levels)
                {
                    schemaLevel.Parent = null;
                }

                levels.CollectionChanged -= Levels_CollectionChanged;
            }

            SetPropertyWithChanged(ref levels, value);
            // The new collection's existing items get this sphere as Parent, and the collection is
            // subscribed so that later adds and removes keep Parent in sync.
            if (levels != null)
            {
                foreach (Level schemaLevel2 in levels)
                {
                    schemaLevel2.Parent = this;
                }

                levels.CollectionChanged += Levels_CollectionChanged;
            }
        }
    }

    [XmlIgnore]
    public int TypeAsInt
    {
        get
        {
            int num = 0;
            // Each character adds its low byte minus 65, plus 256 raised to its index. For "B"
            // that is 66-65+1 = 2. For "AB" it is (0+1)+(1+256) = 258. A null Type throws here.
            for (int i = 0; i < Type.Length; i++)
            {
                num += (byte)Type[i] - 65 + (int)Math.Pow(256.0, i);
            }

            return num;
        }
    }

    [XmlIgnore]
    public string FullTitle => Type + ".\u00a0" + Title;

    [XmlIgnore]
    public string Filename
    {
        get
        {
            return filename;
        }
        set
        {
            // Filename is not serialized and uses SetProperty rather than SetPropertyWithChanged,
            // unlike the persisted properties.
            SetProperty(ref filename, value);
        }
    }

    [XmlIgnore]
    public ICommand LevelNew => levelNew;

    [XmlIgnore]
    public ICommand LevelDelete => levelDelete;

    public Sphere()
    {
        levelNew = new RelayCommand(LevelNewExecute);
        levelDelete = new RelayCommand(LevelDeleteExecute, CanLevelDelete);

        // Levels is assigned through the property rather than the field so the setter subscribes
        // Levels_CollectionChanged.
        Levels = new ObservableCollection<Level>();
    }

    public void OnTypeChanged()
    {
        // Calls Refresh on every Test of every Level, then raises FullTitle because it is built
        // from Type.
        foreach (Level level in Levels)
        {
            foreach (Test test in level.Tests)
            {
                test.Refresh();
            }
        }

        RaisePropertyChanged("FullTitle");
    }

    private void Levels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null)
        {
            foreach (object item in e.NewItems)
            {
                ((Level)item).Parent = this;
            }
        }

        if (e.OldItems != null)
        {
            foreach (Level item2 in e.OldItems)
            {
                item2.Parent = null;
            }
        }

        // Runs on every collection change, including moves and replacements that carry both new
        // and old items.
        SetIsChanged();
    }

    public override IEnumerable<SchemaElementChanged> GetChildren()
    {
        // Returns the live Levels collection, not a copy.
        return Levels;
    }

    private void LevelNewExecute()
    {
        Level item = new();
        Levels.Add(item);
    }

    private void LevelDeleteExecute()
    {
        // Walks backwards so a removal only shifts items that have already been checked. With
        // three levels where indexes 0 and 2 are flagged, index 2 goes first, then index 0.
        for (int num = Levels.Count - 1; num >= 0; num--)
        {
            if (Levels[num].ToDelete)
            {
                Levels.Remove(Levels[num]);
            }
        }
    }

    private bool CanLevelDelete()
    {
        // The command is enabled when at least one level is flagged ToDelete.
        if (Levels.FirstOrDefault((Level x) => x.ToDelete) == null)
        {
            return false;
        }

        return true;
    }

    public override string ToString()
    {
        // Puts Type and three spaces in front of the base class's text.
        return Type + "   " + base.ToString();
    }
}
