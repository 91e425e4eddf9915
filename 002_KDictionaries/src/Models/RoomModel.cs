/*
 * Keeps the room dictionary in a typed DataTable and fills and saves it through a generated table
 * adapter that works on the caller's connection and transaction. Load ends by publishing the
 * model-changed event, and Save writes edits without publishing. AddNewDirtyRow adds a row with
 * defaults, and seeding does nothing.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class RoomModel : KDictionaryModel<dict_roomRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public RoomModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_roomDataTable();
        }

        public dict_roomDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_roomTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // The per-call adapter is disposed after Fill has loaded rows into the same table
            // instance.
            using (adapter1)
                adapter1.Fill(Table);

            // Subscribers are told after the table is filled.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_roomTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Pending added, modified and deleted rows are written under the caller's transaction.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_roomRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_roomRow AddNewDirtyRow(dict_roomDataTable table)
        {
            var row = table.Newdict_roomRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;

            // The row is added in the Added state with a placeholder name and status 1, so
            // HasChanges becomes true and Save inserts it.
            table.Adddict_roomRow(row);

            return row;
        }

        /// <summary>
        /// Left empty, so there are no seed rows.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
