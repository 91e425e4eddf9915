/*
 * Represents the employment-kind dictionary: a typed table that Load fills and Save writes back
 * through the generated adapter, both on the caller's connection and transaction. Load then
 * publishes a model-changed notice for listeners. AddNewDirtyRow appends a row with the
 * placeholder name and status 1, which stays in Added state until the next Save inserts it.
 */
using DalbeBex.Collections;
using KDictionaries.Database;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using KDictionaries.ViewModels;
using BridaZa.Stuff.Providers.Database;
using Microsoft.Win32;
using Prism.Events;
using System.Data;
using System.Data.SqlClient;

namespace KDictionaries.Models
{
    public class EmploymentKindModel : KDictionaryModel<dict_employment_kindRow>
    {
        public override DataTable DictTable => Table;
        public dict_employment_kindDataTable Table { get; private set; }
        public EmploymentKindModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            Table = new dict_employment_kindDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            // Borrowing the caller's transaction keeps the read consistent with other work in the
            // same transaction.
            using (var ta = new dict_employment_kindTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                ta.Fill(Table);
            }
            // Sent after filling so subscribers read the fresh rows.
            PublishModelChanged();
        }
        public override void Save(IConnectionParameters conn)
        {
            using (var ta = new dict_employment_kindTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                // Writes every pending change in the table.
                ta.Update(Table);
            }
        }
        public override dict_employment_kindRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }
        /// <summary>
        /// Static so it can seed any employment-kind table, not only this model's own.
        /// </summary>
        public static dict_employment_kindRow AddNewDirtyRow(KDictionariesDataSet.dict_employment_kindDataTable table)
        {
            var row =
                table.Newdict_employment_kindRow();
            row.name = "<wpisz nazwę>";
            row.status = 1;

            table.Adddict_employment_kindRow(row);
            return row;
        }
        /// <summary>
        /// Adds no starting rows here.
        /// </summary>
        public override void AddInitialValues(KDictionaries.Models.Initialization.InitialDataGroupsPackage initialData)
        {

        }
    }
}
