/*
 * Wraps the document-status dictionary: a typed table filled from and saved to the database by its
 * generated adapter, using the connection and transaction in the passed parameters. Load raises
 * the model-changed notice after filling, while Save only writes changes. AddNewDirtyRow creates a
 * row with a placeholder name and status 1 and adds it to the table, ready to be inserted on the
 * next Save.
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
    public class DocumentStatusModel : KDictionaryModel<dict_document_statusRow>
    {
        public override DataTable DictTable => Table;
        public dict_document_statusDataTable Table { get; private set; }
        public DocumentStatusModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            Table = new dict_document_statusDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            // Running on the caller's transaction means the read sees uncommitted work done
            // earlier in that transaction.
            using (var ta = new dict_document_statusTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                ta.Fill(Table);
            }
            // Published after Fill so listeners refresh against the new contents.
            PublishModelChanged();
        }
        public override void Save(IConnectionParameters conn)
        {
            using (var ta = new dict_document_statusTableAdapter() { Connection = conn.Connection, Transaction = conn.Transaction })
            {
                // Rows still in Added state after AddNewDirtyRow become inserts here.
                ta.Update(Table);
            }
        }
        public override dict_document_statusRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }
        /// <summary>
        /// The static overload takes the table as an argument, so it works on tables other than
        /// this model's own.
        /// </summary>
        public static dict_document_statusRow AddNewDirtyRow(KDictionariesDataSet.dict_document_statusDataTable table)
        {
            var row =
                table.Newdict_document_statusRow();
            row.name = "<wpisz nazwę>";
            row.status = 1;

            table.Adddict_document_statusRow(row);
            return row;
        }
        /// <summary>
        /// Adds no starting rows for this dictionary.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData)
        {
        }
    }
}
