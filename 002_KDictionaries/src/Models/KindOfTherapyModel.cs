/*
 * Keeps the therapy-kind dictionary in a typed DataTable and reads and writes it through a
 * generated table adapter. The adapter is bound to the connection and transaction passed in by the
 * caller. Load fills the table and then broadcasts the model-changed event, while Save only pushes
 * the edits. AddNewDirtyRow supplies default values, and the seeding hook adds nothing.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class KindOfTherapyModel : KDictionaryModel<dict_kind_of_therapyRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public KindOfTherapyModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_kind_of_therapyDataTable();
        }

        public dict_kind_of_therapyDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_kind_of_therapyTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // The adapter lives only for this Fill call and is disposed when the using block ends.
            using (adapter1)
                adapter1.Fill(Table);

            // Listeners are notified once the loaded rows are in the table.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_kind_of_therapyTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Writes the table's pending changes inside the caller's transaction, and raises no
            // event.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_kind_of_therapyRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_kind_of_therapyRow AddNewDirtyRow(dict_kind_of_therapyDataTable table)
        {
            var row = table.Newdict_kind_of_therapyRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;

            // The row is given a placeholder name and status 1, then appended in the Added state,
            // so HasChanges reports it.
            table.Adddict_kind_of_therapyRow(row);

            return row;
        }

        /// <summary>
        /// This is empty, so no initial rows are added.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
