/*
 * Represents a schema category with an id and titles, serialized as XML attributes, that can count
 * its uses and remove itself. CountInTherapy finds the nearest DocumentSchemaManager ancestor and
 * counts the tests, across all its spheres and levels, whose IdCategory equals CatId.
 * RemoveCommand removes the category from the nearest CategoryCollection ancestor.
 */
using DalbeBex.MVVM;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.Primitives;
using System.Windows.Input;
using System.Xml.Serialization;

namespace KDocuments.BridaZa.Schema.DocumentElements
{
    public class Category : SchemaElementChanged
    {
        int catId;
        string title;
        string titleForPT;
        ICommand removeCommand;

        [XmlAttribute]
        public int CatId { get => catId; set => SetPropertyWithChanged(ref catId, value); }
        [XmlAttribute]
        public string Title { get => title; set => SetPropertyWithChanged(ref title, value); }
        [XmlAttribute]
        public string TitleForPT { get => titleForPT; set => SetPropertyWithChanged(ref titleForPT, value); }
        [XmlIgnore]
        public int CountInTherapy
        {
            get
            {
                int count = 0;
                var daSchema = FindParent<DocumentSchemaManager>();
                // With no manager ancestor or no spheres the count is 0. The count is recomputed
                // on every read.
                if (daSchema?.Spheres == null)
                    return 0;
                foreach (var sphere in daSchema.Spheres)
                    foreach (var level in sphere.Levels)
                        foreach (var test in level.Tests)
                            if (test.IdCategory == CatId)
                                count++;
                return count;
            }
        }
        [XmlIgnore]
        public ICommand RemoveCommand { get => removeCommand; set => SetProperty(ref removeCommand, value); }

        public Category() : base()
        {
            // The command is created per instance, so it removes this very category. With no
            // CategoryCollection ancestor, executing it does nothing.
            RemoveCommand = new RelayCommand(RemoveExecute);
        }

        private void RemoveExecute()
        {
            FindParent<CategoryCollection>()?.Categories.Remove(this);
        }
    }
}
