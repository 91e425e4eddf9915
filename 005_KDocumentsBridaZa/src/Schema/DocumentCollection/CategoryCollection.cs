/*
 * Keeps the category list for a schema, with the same Parent and changed-flag bookkeeping on add
 * and remove as the age list. The constructor assigns an empty list through the property setter,
 * which subscribes the handler. Save orders categories by Title before writing XML, and Load
 * returns null for a null stream.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Serialization;
using DalbeBex.Common.Xml;
using KDocuments.BridaZa.Functions;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.Primitives;

namespace KDocuments.BridaZa.Schema.DocumentCollection;

public class CategoryCollection : SchemaElementChanged
{
    private ObservableCollection<Category> categories;

    public CategoryCollection()
    {
        Categories = new ObservableCollection<Category>();
    }

    [XmlElement("Category")]
    public ObservableCollection<Category> Categories
    {
        get => categories;
        // Clears Parent and the handler on the outgoing list before adopting and subscribing to
        // the incoming one.
        private set
        {
            if (categories != null)
            {
                foreach (var category in categories)
                    category.Parent = null;
                categories.CollectionChanged -= Categories_CollectionChanged;
            }

            SetPropertyWithChanged(ref categories, value, nameof(Categories));
            if (categories != null)
            {
                foreach (var category in categories)
                    category.Parent = this;
                categories.CollectionChanged += Categories_CollectionChanged;
            }
        }
    }

    /// <summary>
    /// Added categories point here, removed ones lose Parent, and the changed flag is set.
    /// </summary>
    private void Categories_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
            foreach (Category oldAge in e.OldItems)
                oldAge.Parent = null;
        if (e.NewItems != null)
            foreach (Category newAge in e.NewItems)
                newAge.Parent = this;
        SetIsChanged();
    }

    public void AddCategories(CategoryCollection catCollection)
    {
        // Clearing happens before the null check, so a null source leaves the list empty rather
        // than unchanged.
        Categories.Clear();
        if (catCollection == null)
            return;

        foreach (var category in catCollection.Categories)
            Categories.Add(category);
    }

    public static void Save(CategoryCollection category, string path)
    {
        using var fs = new StreamWriter(path, false);
        Save(category, fs.BaseStream);
    }

    public static void Save(CategoryCollection categories, Stream stream)
    {
        // string.Compare places a null Title before any text, so untitled categories come first.
        categories.Categories.Sort((a, b) => string.Compare(a.Title, b.Title));
        XmlSerialize.SerializeToStream(categories, stream);
    }

    public static CategoryCollection Load(Stream stream)
    {
        // A null stream returns null instead of reaching the deserializer.
        if (stream == null)
            return null;
        return XmlSerialize.Deserialize<CategoryCollection>(stream);
    }

    public static CategoryCollection Load(string path)
    {
        using var fs = new StreamReader(path);
        return Load(fs.BaseStream);
    }
}
