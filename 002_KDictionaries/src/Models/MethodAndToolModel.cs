/*
 * Keeps the methods-and-tools dictionary in a typed DataTable and loads and stores it through a
 * generated table adapter. Both operations use the connection and transaction that come with the
 * caller's parameters. A completed load is announced with the model-changed event. New rows get
 * default values from AddNewDirtyRow, and there is no initial seeding.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class MethodAndToolModel : KDictionaryModel<dict_method_and_toolRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public MethodAndToolModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_method_and_toolDataTable();
        }

        public dict_method_and_toolDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_method_and_toolTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // The adapter is built per call and disposed after Fill, which loads into the table
            // that DictTable exposes.
            using (adapter1)
                adapter1.Fill(Table);

            // Publishing happens after the fill, so subscribers see current data.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_method_and_toolTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Update sends every pending insert, update and delete using the shared transaction.
            // No event is raised.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_method_and_toolRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_method_and_toolRow AddNewDirtyRow(dict_method_and_toolDataTable table)
        {
            var row = table.Newdict_method_and_toolRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;

            // The new row, with a placeholder name and status 1, is added in the Added state and
            // is inserted by the next Save.
            table.Adddict_method_and_toolRow(row);

            return row;
        }

        /// <summary>
        /// No-op: this dictionary takes no initial values.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
