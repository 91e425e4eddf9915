/*
 * Keeps the service dictionary in a typed DataTable and transfers it to and from the database
 * through a generated table adapter bound to the caller's connection and transaction. Load fills
 * the table and then broadcasts the model-changed event. Save pushes pending edits and raises no
 * event. New rows get three default column values, and seeding adds nothing.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class ServiceModel : KDictionaryModel<dict_serviceRow>
    {
        public override DataTable DictTable
        {
            get
            {
                return Table;
            }
        }
        public ServiceModel(IEventAggregator eventAggregator) : base( eventAggregator)
        {
            Table = new dict_serviceDataTable();
        }

        public dict_serviceDataTable Table { get; private set; }

        public override void Load(IConnectionParameters conn)
        {
            var adapter1 = new dict_serviceTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // The adapter is disposed after filling, and a fresh one is made on the next call.
            using (adapter1)
                adapter1.Fill(Table);

            // The event fires only once the rows are loaded.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            var adapter1 = new dict_serviceTableAdapter();
            adapter1.Connection = conn.Connection;
            adapter1.Transaction = conn.Transaction;

            // Update writes inserts, updates and deletes inside the caller's transaction.
            using (adapter1)
                adapter1.Update(Table);
        }

        public override dict_serviceRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static dict_serviceRow AddNewDirtyRow(dict_serviceDataTable table)
        {
            var row = table.Newdict_serviceRow();

            row.name = "<wpisz nazwę>";
            row.status = 1;
            // Unlike the other dictionaries, this row also gets ref_type_of_service set to 0 along
            // with the placeholder name and status 1, so that column starts with a value.
            row.ref_type_of_service = 0;

            table.Adddict_serviceRow(row);

            return row;
        }

        /// <summary>
        /// Empty, so initial data adds no rows here.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
