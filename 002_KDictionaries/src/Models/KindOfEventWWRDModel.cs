/*
 * Keeps the WWRD event-kind dictionary in a typed DataTable and synchronises it with the database
 * through its generated table adapter. The caller supplies the connection and transaction for both
 * loading and saving. After a load, the base class event tells subscribers that the model changed.
 * Rows created with AddNewDirtyRow carry default values, and this model has no initial seed data.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class KindOfEventWWRDModel : KDictionaryModel<dict_kind_of_event_wwrdRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public KindOfEventWWRDModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_kind_of_event_wwrdDataTable();
        }

        public dict_kind_of_event_wwrdDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_kind_of_event_wwrdTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // A new adapter is created and disposed on each call, and Fill loads the rows into the
            // same table instance that DictTable returns.
            using (adapter1)
                adapter1.Fill(Table);

            // Publishing after Fill means listeners read a populated table.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_kind_of_event_wwrdTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Update applies every added, modified or deleted row through the shared transaction.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_kind_of_event_wwrdRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_kind_of_event_wwrdRow AddNewDirtyRow(dict_kind_of_event_wwrdDataTable table)
        {
            var row = table.Newdict_kind_of_event_wwrdRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;

            // Adding the row with a placeholder name and status 1 leaves it in the Added state, so
            // it is inserted on the next Save.
            table.Adddict_kind_of_event_wwrdRow(row);

            return row;
        }

        /// <summary>
        /// Empty: seeding contributes no rows to this dictionary.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
