/*
 * Holds the form-of-resocialization dictionary in a typed DataTable, filled and saved by its
 * generated table adapter on the connection and transaction the caller supplies. Load publishes a
 * change notice once the rows are in; Save only writes back pending changes. AddNewDirtyRow builds
 * a row with the placeholder name and status 1 and adds it to the table, so the next Save inserts
 * it.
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
    public class FormOfResocialiozationModel : KDictionaryModel<dict_form_of_resocializationRow>
    {
        public override DataTable DictTable => Table;
        public dict_form_of_resocializationDataTable Table { get; private set; }
        public FormOfResocialiozationModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            Table = new dict_form_of_resocializationDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            // The caller's transaction is attached to the adapter, so this read belongs to the
            // caller's unit of work.
            using (var ta = new dict_form_of_resocializationTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                ta.Fill(Table);
            }
            // Subscribers hear about the change only after Fill has put the rows in place.
            PublishModelChanged();
        }
        public override void Save(IConnectionParameters conn)
        {
            using (var ta = new dict_form_of_resocializationTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                // Added, Modified and Deleted rows each go to the database through the matching
                // adapter command.
                ta.Update(Table);
            }
        }
        public override dict_form_of_resocializationRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }
        /// <summary>
        /// Name and status are set before the row is added, so the row is complete from the moment
        /// it is in the table.
        /// </summary>
        public static dict_form_of_resocializationRow AddNewDirtyRow(KDictionariesDataSet.dict_form_of_resocializationDataTable table)
        {
            var row =
                table.Newdict_form_of_resocializationRow();
            row.name = "<wpisz nazwę>";
            row.status = 1;

            table.Adddict_form_of_resocializationRow(row);
            return row;
        }
        /// <summary>
        /// Empty, so the initial-data package adds nothing to this dictionary.
        /// </summary>
        public override void AddInitialValues(KDictionaries.Models.Initialization.InitialDataGroupsPackage initialData)
        {

        }
    }
}
