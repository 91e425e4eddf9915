/*
 * Holds the branch dictionary in a typed DataTable and syncs it with the database through a
 * generated table adapter. Load fills the table on the caller's connection and transaction and
 * then publishes a model-changed notice; Save pushes pending inserts, updates and deletes on the
 * same kind of connection. New rows come from AddNewDirtyRow, which fills required columns with
 * placeholders.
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
using System.Data.SqlClient;

namespace KDictionaries.Models
{
    public class BranchModel : KDictionaryModel<dict_branchRow>
    {
        public override DataTable DictTable => Table;
        public dict_branchDataTable Table { get; private set; }
        public BranchModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            Table = new dict_branchDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            // Binding the caller's transaction keeps this read inside the same unit of work as the
            // caller's other database calls.
            using (var ta = new dict_branchTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                ta.Fill(Table);
            }
            // Subscribers are told only on Load, after the rows are in place.
            PublishModelChanged();
        }
        public override void Save(IConnectionParameters conn)
        {
            using (var ta = new dict_branchTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                ta.Update(Table);
            }
        }
        public override dict_branchRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }
        public static dict_branchRow AddNewDirtyRow(KDictionariesDataSet.dict_branchDataTable table)
        {
            var row =
                table.Newdict_branchRow();
            // The name gets the placeholder, the short name three dots and the status 1, and
            // Adddict_branchRow leaves the row in Added state so Save inserts it.
            row.name = "<wpisz nazwę>";
            row.short_name = "...";
            row.status=1;

            table.Adddict_branchRow(row);
            return row;
        }
        /// <summary>
        /// Adds nothing, so this dictionary gets no starting rows.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
