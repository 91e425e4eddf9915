/*
 * Declares the contract for a dictionary model that loads from and saves to a database connection,
 * reports and publishes changes, and takes initial data. The static class holds placeholder name
 * strings.
 */
using KDictionaries.Models.Initialization;
using BridaZa.Stuff.Providers.Database;

namespace KDictionaries.Models
{
    public static class NewModelValues
    {
        public const string ShortName = "...";
        public const string Name = "<wpisz nazwę>";
    }
    public interface IDictionaryModel
    {
        void Load(IConnectionParameters conn);
        void Save(IConnectionParameters conn);
        bool HasChanges();
        void PublishModelChanged();
        void AddInitialValues(InitialDataGroupsPackage initialData);
    }
}
