/*
 * Keeps the job-title dictionary in a typed DataTable and moves it to and from the database
 * through a generated table adapter that runs on the caller's connection and transaction. Load
 * fills the table and then announces the reload through the base class event. Save writes pending
 * edits back, except that some edits are rolled back first. AddNewDirtyRow creates rows with
 * default values, and AddInitialValues is the only seeding step among these models that does
 * anything.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class JobTitlesModel : KDictionaryModel<dict_job_titleRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public JobTitlesModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_job_titleDataTable();
        }

        public dict_job_titleDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_job_titleTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            using (adapter1)
                adapter1.Fill(Table);

            PublishModelChanged();
        }


        public override void Save(IConnectionParameters conn)
        {
            // Before writing, every modified row whose original kind value equals the boxed int 2
            // is rolled back to its original values, so Update skips it and the edit is lost.
            // Added rows have no original version and deleted rows are not modified, so neither is
            // affected by this filter.
            foreach (var row in Table.AsEnumerable().Where(row => row.RowState == DataRowState.Modified && Equals(row["kind", DataRowVersion.Original], 2)))
                row.RejectChanges();

            var adapter1 = new dict_job_titleTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_job_titleRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_job_titleRow AddNewDirtyRow(dict_job_titleDataTable table)
        {
            var row = table.Newdict_job_titleRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;
            // The new row gets a placeholder name, status 1 and kind 0.
            row.kind = 0;

            // Adding the row puts it in the Added state, so HasChanges turns true and the next
            // Save inserts it.
            table.Adddict_job_titleRow(row);

            return row;
        }

        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
            KDictionaryInitialValues.AddRowsTo(Table, initialData);
        }
    }
}
