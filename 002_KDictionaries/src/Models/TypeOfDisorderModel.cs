/*
 * Keeps the disorder-type dictionary in a typed DataTable and moves it to and from the database
 * through a generated table adapter. The connection and transaction come from the caller, so
 * loading and saving run inside the caller's unit of work. Load is followed by the model-changed
 * event. New rows get defaults from AddNewDirtyRow, and there are no initial values.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class TypeOfDisorderModel : KDictionaryModel<dict_type_of_disorderRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public TypeOfDisorderModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_type_of_disorderDataTable();
        }

        public dict_type_of_disorderDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_type_of_disorderTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Each call creates its own adapter and disposes it after Fill completes.
            using (adapter1)
                adapter1.Fill(Table);

            // Subscribers are notified after the rows are loaded.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_type_of_disorderTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Pending inserts, updates and deletes are written with the shared transaction. No
            // event follows the save.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_type_of_disorderRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_type_of_disorderRow AddNewDirtyRow(dict_type_of_disorderDataTable table)
        {
            var row = table.Newdict_type_of_disorderRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;

            // The row is added in the Added state with a placeholder name and status 1, so the
            // next Save inserts it.
            table.Adddict_type_of_disorderRow(row);

            return row;
        }

        /// <summary>
        /// No-op, so initial data leaves this table unchanged.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
