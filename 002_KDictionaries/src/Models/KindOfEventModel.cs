/*
 * Keeps the event-kind dictionary in a typed DataTable and moves it to and from the database
 * through a generated table adapter. Both directions reuse the connection and transaction passed
 * in by the caller. A reload ends by raising the model-changed event for listeners. New entries
 * start from fixed defaults, and initial-data seeding is a no-op here.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class KindOfEventModel : KDictionaryModel<dict_kind_of_eventRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public KindOfEventModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_kind_of_eventDataTable();
        }

        public dict_kind_of_eventDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_kind_of_eventTableAdapter();
            adapter1.Connection = conn.Connection;
            // Setting the transaction lets the read take part in the caller's open transaction,
            // which commands on that connection may need.
            adapter1.Transaction = conn.Transaction;

            using (adapter1)
                adapter1.Fill(Table);

            // The event is raised only after the table holds the loaded rows.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_kind_of_eventTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // This sends the pending inserts, updates and deletes. Nothing is published
            // afterwards, unlike Load.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_kind_of_eventRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_kind_of_eventRow AddNewDirtyRow(dict_kind_of_eventDataTable table)
        {
            var row = table.Newdict_kind_of_eventRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;

            // The new row has a placeholder name and status 1 and is added in the Added state, so
            // HasChanges becomes true.
            table.Adddict_kind_of_eventRow(row);

            return row;
        }

        /// <summary>
        /// This does nothing, so the table gets no seed rows.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
