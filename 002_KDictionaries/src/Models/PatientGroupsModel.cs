/*
 * Keeps the patient-group dictionary in one typed data table and moves it to and from the database
 * with a table adapter bound to the caller's connection and transaction. Load fills the table and
 * then notifies subscribers, while Save writes pending changes back without notifying.
 * AddNewDirtyRow creates rows prefilled with default values.
 */
using KDictionaries.Database;
using System;
using Prism.Events;
using BridaZa.Stuff.Providers.Database;

namespace KDictionaries.Models
{
    public class PatientGroup
    {
        public int Id;
        public string Name;
        public bool Enabled;
        public DateTime CreateTime;

        /// <summary>
        /// A shallow copy is enough here because every field is a value type or an immutable
        /// string.
        /// </summary>
        public PatientGroup Clone()
        {
            return (PatientGroup)MemberwiseClone();
        }
    }

    public class PatientGroupsModel : KDictionaryModel<KDictionariesDataSet.DictPatientGroupRow>
    {
        public override System.Data.DataTable DictTable
        {
            get => Table;
        }
        public KDictionariesDataSet.DictPatientGroupDataTable Table { get; private set; }
        public PatientGroupsModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            Table = new KDictionariesDataSet.DictPatientGroupDataTable();
        }
        public override void Load(IConnectionParameters conn)
        {

            using (var adapter = new Database.KDictionariesDataSetTableAdapters.DictPatientGroupTableAdapter { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                adapter.Fill(Table);
            }

            // Published only after Fill returns, so listeners see the loaded rows.
            PublishModelChanged();
        }
        public override void Save(IConnectionParameters conn)
        {
            using (var adapter = new Database.KDictionariesDataSetTableAdapters.DictPatientGroupTableAdapter { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                // Writes added, modified and deleted rows within the caller's transaction;
                // committing or rolling back is left to the caller.
                adapter.Update(Table);
            }
        }

        public override KDictionariesDataSet.DictPatientGroupRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }


        public static KDictionariesDataSet.DictPatientGroupRow AddNewDirtyRow(KDictionariesDataSet.DictPatientGroupDataTable table)
        {
            var newRow = table.NewDictPatientGroupRow();

            // This placeholder name is rejected by PatientGroupEditableVM's validation, so a row
            // left with it reports an error until it is renamed.
            newRow.name = "<wpisz nazwę>";
            newRow.enabled = true;
            newRow.create_time = DateTime.Now;

            // Adding the row gives it the Added state, so the next Save inserts it.
            table.AddDictPatientGroupRow(newRow);
            return newRow;
        }
        public override void AddInitialValues(Initialization.InitialDataGroupsPackage initialData)
        {
            Initialization.KDictionaryInitialValues.AddRowsTo(Table, initialData);
        }
    }
}
