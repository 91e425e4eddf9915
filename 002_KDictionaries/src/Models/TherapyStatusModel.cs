/*
 * Keeps the therapy-status dictionary in a typed DataTable and syncs it with the database through
 * a generated table adapter. The adapter uses the connection and transaction supplied by the
 * caller, so the work joins the caller's transaction. After loading, listeners are told through
 * the model-changed event. AddNewDirtyRow adds rows with defaults, and the seeding hook is empty.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class TherapyStatusModel : KDictionaryModel<dict_therapy_statusRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public TherapyStatusModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_therapy_statusDataTable();
        }

        public dict_therapy_statusDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_therapy_statusTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // A new adapter is used for this Fill and disposed straight after.
            using (adapter1)
                adapter1.Fill(Table);

            // Notification follows the fill, so handlers read loaded data.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_therapy_statusTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Sends the table's pending changes through the shared transaction. Save does not
            // publish an event.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_therapy_statusRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_therapy_statusRow AddNewDirtyRow(dict_therapy_statusDataTable table)
        {
            var row = table.Newdict_therapy_statusRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;

            // The row, with a placeholder name and status 1, is appended in the Added state so
            // that the next Save inserts it.
            table.Adddict_therapy_statusRow(row);

            return row;
        }

        /// <summary>
        /// This does nothing, so no initial rows are seeded.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
