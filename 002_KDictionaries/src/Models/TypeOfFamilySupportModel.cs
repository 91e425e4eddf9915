/*
 * Dictionary model for the family-support type table. It holds one typed table, fills it from the
 * database in Load and writes its pending changes back in Save, in both cases through the caller's
 * connection and transaction. Load publishes a model-changed notification after filling. New rows
 * get a placeholder name and status 1. This dictionary takes nothing from the initial-values
 * package.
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
    /// Słownik rodzaju asysty i wsparcia.
    /// </summary>
    public class TypeOfFamilySupportModel : KDictionaryModel<KDictionariesDataSet.dict_type_of_family_supportRow>
    {
        #region Properties
        /// <summary>
        /// <inheritdoc cref="KDictionaryBase.DictTable"/>
        /// </summary>
        public override DataTable DictTable
        {
            // Returns the same instance as Table, so edits made through either one reach a single
            // table.
            get { return Table; }
        }

        /// <summary>
        /// Tabela słownika
        /// </summary>
        public KDictionariesDataSet.dict_type_of_family_supportDataTable Table { get; private set; }
        #endregion

        public TypeOfFamilySupportModel(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
            // Created empty; it holds nothing until Load runs.
            Table = new KDictionariesDataSet.dict_type_of_family_supportDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            using (dict_type_of_family_supportTableAdapter adapter = new dict_type_of_family_supportTableAdapter())
            {
                // The adapter is given the caller's connection and transaction instead of opening
                // its own.
                adapter.Connection = conn.Connection;
                adapter.Transaction = conn.Transaction;
                // Fill adds rows to whatever the table already holds; a row is refreshed in place
                // only when the table has a primary key.
                adapter.Fill(Table);
            }

            // Published only after the fill, so listeners see the loaded rows.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            using (dict_type_of_family_supportTableAdapter adapter = new dict_type_of_family_supportTableAdapter())
            {
                adapter.Connection = conn.Connection;
                adapter.Transaction = conn.Transaction;
                // Update writes the added, modified and deleted rows of Table to the database.
                adapter.Update(Table);
            }
        }

        #region Helper methods
        public override KDictionariesDataSet.dict_type_of_family_supportRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static KDictionariesDataSet.dict_type_of_family_supportRow AddNewDirtyRow(KDictionariesDataSet.dict_type_of_family_supportDataTable table)
        {
            var newRow = table.Newdict_type_of_family_supportRow();
            // The row is placed in the table at once, so it is saved on the next Save unless it is
            // removed first. Status 1 is the value given to seeded job titles, which are active.
            newRow.name = "<wpisz nazwę>";
            newRow.status = 1;
            table.Adddict_type_of_family_supportRow(newRow);
            return newRow;
        }
        #endregion

        /// <summary>
        /// Intentionally empty: the package has no group for this dictionary.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData) { }
    }
}
