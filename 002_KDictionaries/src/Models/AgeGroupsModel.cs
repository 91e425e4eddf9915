/*
 * Keeps the age-group dictionary in a typed DataTable and moves it to and from the database
 * through its generated table adapter. Load fills the table and then announces the change through
 * the event aggregator, Save writes the pending row changes back, and AddNewDirtyRow appends a
 * placeholder row that the next Save inserts. Both database calls run on the connection and
 * transaction supplied by the caller.
 */
using DalbeBex.Collections;
using KDictionaries.Database;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using KDictionaries.ViewModels;
using KDictionaries.Models.Initialization;
using BridaZa.Stuff.Providers.Database;
using Microsoft.Win32;
using Prism.Events;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace KDictionaries.Models
{
    public class AgeGroupsModel : KDictionaryModel<dict_age_groupRow>
    {
        public override DataTable DictTable => Table;
        public dict_age_groupDataTable Table { get; private set; }
        public AgeGroupsModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            Table = new dict_age_groupDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            // The adapter is given the caller's connection and transaction, so the read takes part
            // in whatever transaction the caller has open.
            using (var ta = new dict_age_groupTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                ta.Fill(Table);
            }
            // Raised only after Fill has finished, so listeners see the loaded rows; Save raises
            // nothing.
            PublishModelChanged();
        }
        public override void Save(IConnectionParameters conn)
        {
            using (var ta = new dict_age_groupTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                // Update sends each Added, Modified and Deleted row to the database through the
                // adapter's commands.
                ta.Update(Table);
            }
        }
        public override dict_age_groupRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }
        /// <summary>
        /// Static so any age-group table can be seeded; both ages start at 0 and the name at the
        /// placeholder text.
        /// </summary>
        public static dict_age_groupRow AddNewDirtyRow(KDictionariesDataSet.dict_age_groupDataTable table)
        {
            var row = 
                table.Newdict_age_groupRow();
            row.name = "<wpisz nazwę>";
            row.age_from = 0;
            row.age_to = 0;

            table.Adddict_age_groupRow(row);
            return row;
        }
        /// <summary>
        /// Unlike the other dictionaries here, this one takes its starting rows from the
        /// initial-data package.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
            KDictionaryInitialValues.AddRowsTo(Table, initialData);
        }
    }
}
