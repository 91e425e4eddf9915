/*
 * Keeps the disability-type dictionary in a typed DataTable and loads and saves it through a
 * generated table adapter that runs on the caller's connection and transaction. Load fills the
 * table and then publishes the model-changed event so that subscribers can refresh. Save writes
 * the pending changes and stays silent. New rows start from default values, and seeding
 * contributes nothing.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class TypeOfDisabilityModel : KDictionaryModel<dict_type_of_disabilityRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public TypeOfDisabilityModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_type_of_disabilityDataTable();
        }

        public dict_type_of_disabilityDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_type_of_disabilityTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // The adapter exists only for this Fill and is disposed afterwards, and the rows go
            // into the table returned by DictTable.
            using (adapter1)
                adapter1.Fill(Table);

            // Publishing after Fill lets listeners see the new data.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_type_of_disabilityTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Update applies all added, modified and deleted rows within the caller's transaction.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_type_of_disabilityRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_type_of_disabilityRow AddNewDirtyRow(dict_type_of_disabilityDataTable table)
        {
            var row = table.Newdict_type_of_disabilityRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;

            // The row gets a placeholder name and status 1 and enters the Added state, which makes
            // HasChanges true until it is saved.
            table.Adddict_type_of_disabilityRow(row);

            return row;
        }

        /// <summary>
        /// Empty: no seed data for this table.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
