using BridaZa.Stuff.Database;
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using KDictionaries.Models;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Database
{
    /// <summary>
    /// First-run seeding of the dictionaries, as DatabaseInitializeModel calls it on an owner
    /// connection.
    /// </summary>
    public static class InitializationFacade
    {
        /// <summary>
        /// The dictionaries count as initialized once the age or patient groups hold any row.
        /// </summary>
        public static bool IsDictionariesInitialized(ILazyConnection connection)
        {
            using (var ageGroups = new DictAgeGroupTableAdapter { Connection = connection.Connection, Transaction = connection.Transaction })
            using (var patientGroups = new DictPatientGroupTableAdapter { Connection = connection.Connection, Transaction = connection.Transaction })
                return (ageGroups.GetCount() ?? 0) > 0 || (patientGroups.GetCount() ?? 0) > 0;
        }

        /// <summary>
        /// Adds the Common rows merged with the chosen package to every seeded dictionary and saves
        /// them all in one transaction.
        /// </summary>
        public static void InitializeDictionaries(ILazyConnection connection, InitialPackageKind packageKind)
        {
            var initialData = KDictionaryInitialValues.ReadDataFile(packageKind);
            var eventAggregator = new EventAggregator();
            IDictionaryModel[] models =
            {
                new AgeGroupsModel(eventAggregator),
                new JobTitlesModel(eventAggregator),
                new PatientGroupsModel(eventAggregator),
                new SpecialityModel(eventAggregator)
            };

            connection.BeginTransaction();
            foreach (var model in models)
            {
                model.AddInitialValues(initialData);
                model.Save(connection);
            }
            connection.CommitTransaction();
        }
    }
}
