/*
 * Keeps the speciality dictionary in one typed data table, filled from and written back to the
 * database through a table adapter that uses the caller's connection and transaction. Loading
 * publishes a model-changed notification once the rows are in, but saving does not. New rows start
 * with only a placeholder name set.
 */
using KDictionaries.Database;
using Prism.Events;
using System.Data;
using BridaZa.Stuff.Providers.Database;

namespace KDictionaries.Models
{
    public class SpecialityModel : KDictionaryModel<KDictionariesDataSet.DictSpecialityRow>
    {
        public override DataTable DictTable
        {
            get => Table;
        }
        public KDictionariesDataSet.DictSpecialityDataTable Table { get; private set; }
        public SpecialityModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            Table = new KDictionariesDataSet.DictSpecialityDataTable();
        }
        public override void Load(IConnectionParameters conn)
        {

            using (var adapter = new Database.KDictionariesDataSetTableAdapters.DictSpecialityTableAdapter { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                adapter.Fill(Table);
            }

            // Raised after Fill so subscribers read the freshly loaded table.
            PublishModelChanged();
        }
        public override void Save(IConnectionParameters conn)
        {
            using (var adapter = new Database.KDictionariesDataSetTableAdapters.DictSpecialityTableAdapter { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                // Inserts, updates and deletes pending rows inside the caller's transaction, which
                // this model neither commits nor rolls back.
                adapter.Update(Table);
            }
        }

        public override KDictionariesDataSet.DictSpecialityRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }


        public static KDictionariesDataSet.DictSpecialityRow AddNewDirtyRow(KDictionariesDataSet.DictSpecialityDataTable table)
        {
            var newRow = table.NewDictSpecialityRow();

            // SpecialityEditableVM treats this placeholder as a missing name.
            newRow.name = "<wpisz nazwę>";

            table.AddDictSpecialityRow(newRow);
            return newRow;
        }

        public override void AddInitialValues(Initialization.InitialDataGroupsPackage initialData)
        {
            Initialization.KDictionaryInitialValues.AddRowsTo(Table, initialData);
        }
    }
}
