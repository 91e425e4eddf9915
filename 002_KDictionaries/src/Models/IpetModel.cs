/*
 * Keeps the dictionary stored in the dict_ipet table as a typed DataTable, read and written by its
 * generated adapter on the caller's connection and transaction. Load fills the table and then
 * publishes a model-changed notice; Save writes back pending changes. New rows get the placeholder
 * name and status 1 from AddNewDirtyRow and are inserted on the next Save.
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
    public class IpetModel : KDictionaryModel<dict_ipetRow>
    {
        public override DataTable DictTable => Table;
        public dict_ipetDataTable Table { get; private set; }
        public IpetModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            Table = new dict_ipetDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            // Joins the caller's open transaction for the read.
            using (var ta = new dict_ipetTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                ta.Fill(Table);
            }
            // Published only after the table is filled.
            PublishModelChanged();
        }
        public override void Save(IConnectionParameters conn)
        {
            using (var ta = new dict_ipetTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                ta.Update(Table);
            }
        }
        public override dict_ipetRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }
        /// <summary>
        /// The row enters the table in Added state, which is what makes Save insert it.
        /// </summary>
        public static dict_ipetRow AddNewDirtyRow(KDictionariesDataSet.dict_ipetDataTable table)
        {
            var row =
                table.Newdict_ipetRow();
            row.name = "<wpisz nazwę>";
            row.status = 1;

            table.Adddict_ipetRow(row);
            return row;
        }
        /// <summary>
        /// Adds no starting rows.
        /// </summary>
        public override void AddInitialValues(KDictionaries.Models.Initialization.InitialDataGroupsPackage initialData)
        {

        }
    }
}
