/*
 * Dictionary model for the table of service types. It keeps a single typed table that Load fills
 * and Save writes back, both using the connection and transaction the caller supplies. A
 * model-changed notification goes out after each Load. AddNewDirtyRow inserts a row with a
 * placeholder name and status 1. No initial values are seeded.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using Prism.Events;
using System.Data;
using BridaZa.Stuff;
using KDictionaries.Database;
using KDictionaries.Models.Initialization;
using BridaZa.Stuff.Providers.Database;

namespace KDictionaries.Models
{
    /// <summary>
    /// <inheritdoc cref="KDictionaryBase"/>
    /// Słownik rodzaju usług realizowanych.
    /// </summary>
    public class TypeOfServiceModel : KDictionaryModel<KDictionariesDataSet.dict_type_of_serviceRow>
    {
        #region Properties
        /// <summary>
        /// <inheritdoc cref="KDictionaryBase.DictTable"/>
        /// </summary>
        public override DataTable DictTable 
        { 
            // Same object as Table, exposed untyped for code that works with any dictionary.
            get { return Table; } 
        }
        
        /// <summary>
        /// Tabela słownika
        /// </summary>
        public KDictionariesDataSet.dict_type_of_serviceDataTable Table { get; private set; }
        #endregion

        public TypeOfServiceModel(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
            // Empty until Load fills it.
            Table = new KDictionariesDataSet.dict_type_of_serviceDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            using (dict_type_of_serviceTableAdapter adapter = new dict_type_of_serviceTableAdapter())
            {
                // Reads and writes run on the caller's connection and within the caller's
                // transaction.
                adapter.Connection = conn.Connection;
                adapter.Transaction = conn.Transaction;
                // Rows are added to the existing contents, and matched by key only if the table
                // defines one.
                adapter.Fill(Table);
            }

            // Notifies listeners once the rows are in place.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            using (dict_type_of_serviceTableAdapter adapter = new dict_type_of_serviceTableAdapter())
            {
                adapter.Connection = conn.Connection;
                adapter.Transaction = conn.Transaction;
                // Sends every pending insert, change and delete in Table to the database.
                adapter.Update(Table);
            }
        }

        #region Helper methods
        public override KDictionariesDataSet.dict_type_of_serviceRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static KDictionariesDataSet.dict_type_of_serviceRow AddNewDirtyRow(KDictionariesDataSet.dict_type_of_serviceDataTable table)
        {
            var newRow = table.Newdict_type_of_serviceRow();
            // A placeholder the user is expected to overwrite. Because the row is already added, a
            // Save before that stores the placeholder.
            newRow.name = "<wpisz nazwę>";
            newRow.status = 1;
            table.Adddict_type_of_serviceRow(newRow);
            return newRow;
        }
        #endregion

        /// <summary>
        /// Left empty on purpose, because no initial group maps to this dictionary.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData) { }
    }
}
