/*
 * Keeps the ordered list of ages as XML, with an Ages root and one Age element each. Every age
 * added or removed gets its Parent pointed here or cleared, and each change sets the changed flag.
 * Neighbour lookups go by list position, and static Save and Load move the whole collection
 * through a file or stream.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Serialization;
using DalbeBex.Common.Xml;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.Primitives;

namespace KDocuments.BridaZa.Schema.DocumentCollection;

[XmlRoot("Ages")]
public class AgeCollection : SchemaElementChanged
{
    /// <summary>
    /// Created here rather than through the setter, so the constructor subscribes to its
    /// CollectionChanged event directly.
    /// </summary>
    private ObservableCollection<Age> ages = new();

    public AgeCollection()
    {
        Ages.CollectionChanged += Ages_CollectionChanged;
        AcceptChanged();
    }

    [XmlElement("Age")]
    public ObservableCollection<Age> Ages
    {
        get => ages;
        // Unhooks the old list first, clearing its ages' Parent and its handler, then adopts and
        // subscribes to the new one.
        private set
        {
            if (ages != null)
            {
                foreach (var ageE in ages)
                {
                    ageE.Parent = null;
                }

                ages.CollectionChanged -= Ages_CollectionChanged;
            }

            SetPropertyWithChanged(ref ages, value, nameof(Ages));

            if (ages != null)
            {
                foreach (var ageE in ages)
                {
                    ageE.Parent = this;
                }

                ages.CollectionChanged += Ages_CollectionChanged;
            }
        }
    }

    /// <summary>
    /// Removed ages lose Parent, added ones point here, then the changed flag is set.
    /// </summary>
    private void Ages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
            foreach (Age oldAge in e.OldItems)
                oldAge.Parent = null;
        if (e.NewItems != null)
            foreach (Age newAge in e.NewItems)
                newAge.Parent = this;
        SetIsChanged();
    }

    public override IEnumerable<SchemaElementChanged> GetChildren()
    {
        // ToList gives a snapshot copy, so callers can walk it while Ages is edited.
        return ages.ToList();
    }

    /// <summary>
    /// For ages A, B, C: the code of B returns C; C or an unknown code returns null.
    /// </summary>
    public Age GetNextAge(string currentAgeCode)
    {
        var currAge = Ages.FirstOrDefault(x => x.AgeCodeName == currentAgeCode);
        if (currAge == null)
            return null;
        var currIndex = Ages.IndexOf(currAge);
        if ((currIndex >= 0) && (currIndex + 1 < Ages.Count))
            return Ages[currIndex + 1];
        return null;
    }

    /// <summary>
    /// Steps back instead: the code of B returns A; the first age or an unknown code returns null.
    /// </summary>
    public Age GetLastAge(string currentAgeCode)
    {
        var currAge = Ages.FirstOrDefault(x => x.AgeCodeName == currentAgeCode);
        if (currAge == null)
            return null;
        var currIndex = Ages.IndexOf(currAge);
        if (currIndex > 0)
            return Ages[currIndex - 1];
        return null;
    }


    public void AddAges(AgeCollection ageCollection)
    {
        // Replaces rather than appends; each Add re-parents the age through the handler.
        Ages.Clear();
        foreach (var age in ageCollection.Ages)
            Ages.Add(age);
    }

    public static void Save(AgeCollection ages, string path)
    {
        // Append false truncates or creates the file; disposing the writer closes it after
        // serializing.
        using var fs = new StreamWriter(path, false);
        Save(ages, fs.BaseStream);
    }

    public static void Save(AgeCollection ages, Stream stream)
    {
        XmlSerialize.SerializeToStream(ages, stream);
    }

    public static AgeCollection Load(Stream stream)
    {
        return XmlSerialize.Deserialize<AgeCollection>(stream);
    }

    public static AgeCollection Load(string path)
    {
        using var fs = new StreamReader(path);
        return Load(fs.BaseStream);
    }

    public static string NO_NEXT_LEVEL = "-";
}
