/*
 * Manages the employee-team dictionary as a typed DataTable that is loaded and saved through its
 * generated table adapter. Every database call borrows the connection and transaction of the
 * passed parameters, so it joins the caller's work. After loading, the model publishes a change
 * notice; new rows come from AddNewDirtyRow with a placeholder name, three dots as short name and
 * status 1.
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
    public class EmployeeTeamModel : KDictionaryModel<dict_employee_teamRow>
    {
        public override DataTable DictTable => Table;
        public dict_employee_teamDataTable Table { get; private set; }
        public EmployeeTeamModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            Table = new dict_employee_teamDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            // Fill runs on the supplied connection inside the supplied transaction.
            using (var ta = new dict_employee_teamTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                ta.Fill(Table);
            }
            // Listeners are notified only once the table holds the loaded rows.
            PublishModelChanged();
        }
        public override void Save(IConnectionParameters conn)
        {
            using (var ta = new dict_employee_teamTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                // Deleted rows become DELETE statements, Added rows inserts, Modified rows
                // updates.
                ta.Update(Table);
            }
        }
        public override dict_employee_teamRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }
        /// <summary>
        /// Fills the columns a new team needs before Adddict_employee_teamRow places the row in the
        /// table as Added.
        /// </summary>
        public static dict_employee_teamRow AddNewDirtyRow(KDictionariesDataSet.dict_employee_teamDataTable table)
        {
            var row =
                table.Newdict_employee_teamRow();
            row.name = "<wpisz nazwę>";
            row.short_name = "...";
            row.status=1;

            table.Adddict_employee_teamRow(row);
            return row;
        }
        /// <summary>
        /// Empty, so this dictionary receives nothing from the initial-data package.
        /// </summary>
        public override void AddInitialValues(KDictionaries.Models.Initialization.InitialDataGroupsPackage initialData)
        {

        }
    }
}
