/*
 * Keeps the diagnosis-kind dictionary in a typed DataTable and syncs it with the database through
 * a generated table adapter. The adapter borrows the caller's connection and transaction, so Load
 * and Save run inside whatever unit of work the caller has opened. Load fills the table and then
 * publishes the model-changed event. New rows come from AddNewDirtyRow with defaults, and there is
 * nothing to seed.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class KindOfDiagnosisModel : KDictionaryModel<dict_kind_of_diagnosisRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public KindOfDiagnosisModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_kind_of_diagnosisDataTable();
        }

        public dict_kind_of_diagnosisDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_kind_of_diagnosisTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // The adapter is disposed right after Fill, and a new adapter is built for every call.
            using (adapter1)
                adapter1.Fill(Table);

            // Subscribers are told only after Fill returns, so they see the filled table.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_kind_of_diagnosisTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Update writes the added, modified and deleted rows under the caller's transaction.
            // Save itself publishes no event.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_kind_of_diagnosisRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_kind_of_diagnosisRow AddNewDirtyRow(dict_kind_of_diagnosisDataTable table)
        {
            var row = table.Newdict_kind_of_diagnosisRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;

            // The row is added in the Added state with a placeholder name and status 1, so the
            // next Save inserts it.
            table.Adddict_kind_of_diagnosisRow(row);

            return row;
        }

        /// <summary>
        /// Left empty, so initial data packages add nothing to this table.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
