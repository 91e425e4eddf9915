/*
 * Dictionary model for specialists, paired with a second table of specialist document types. Load
 * fills the specialists table and then the document-types table, each with its own adapter on the
 * caller's connection and transaction, and only then publishes a model-changed notification. Save
 * writes the two tables back in the same order. DictTable and AddNewDirtyRow deal only with the
 * specialists table; the document types are reached through TableDocument. No initial values are
 * seeded.
 */
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using Prism.Events;
using System.Data;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff;
using KDictionaries.Database;
using KDictionaries.Models.Initialization;

namespace KDictionaries.Models
{
    /// <summary>
    /// <inheritdoc cref="KDictionaryBase"/>
    /// Słownik specjalistów.
    /// </summary>
    public class TypeOfSpecialistModel : KDictionaryModel<KDictionariesDataSet.dict_specialistsRow>
    {
        #region Properties
        /// <summary>
        /// <inheritdoc cref="KDictionaryBase.DictTable"/>
        /// </summary>
        public override DataTable DictTable 
        { 
            // Only the specialists table is exposed here; TableDocument is not part of DictTable.
            get { return Table; } 
        }

        /// <summary>
        /// Tabela słownika
        /// </summary>
        public KDictionariesDataSet.dict_specialistsDataTable Table { get; private set; }

        /// <summary>
        /// Tabela dokumentów
        /// </summary>
        public KDictionariesDataSet.dict_specialists_document_typesDataTable TableDocument { get; private set; }
        
        #endregion

        public TypeOfSpecialistModel(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
            Table = new KDictionariesDataSet.dict_specialistsDataTable();
            // Both tables start empty and are filled together by Load.
            TableDocument = new KDictionariesDataSet.dict_specialists_document_typesDataTable();
        }

        public override void Load(IConnectionParameters conn)
        {
            using (dict_specialistsTableAdapter adapter = new dict_specialistsTableAdapter())
            {
                adapter.Connection = conn.Connection;
                adapter.Transaction = conn.Transaction;
                // Filled first, before the document types.
                adapter.Fill(Table);
            }

            using (dict_specialists_document_typesTableAdapter adapter = new dict_specialists_document_typesTableAdapter())
            {
                adapter.Connection = conn.Connection;
                adapter.Transaction = conn.Transaction;
                // Same connection and transaction as above, so both reads belong to one unit of
                // work the caller controls.
                adapter.Fill(TableDocument);
            }

            // Raised once, after both tables are filled, so listeners never see only the
            // specialists loaded.
            PublishModelChanged();
        }

        public override void Save(IConnectionParameters conn)
        {
            using (dict_specialistsTableAdapter adapter = new dict_specialistsTableAdapter())
            {
                adapter.Connection = conn.Connection;
                adapter.Transaction = conn.Transaction;
                // Specialists are written before document types; a failure here throws before
                // TableDocument is saved.
                adapter.Update(Table);
            }

            using (dict_specialists_document_typesTableAdapter adapter = new dict_specialists_document_typesTableAdapter())
            {
                adapter.Connection = conn.Connection;
                adapter.Transaction = conn.Transaction;
                // Pending changes to document types are written after the specialists.
                adapter.Update(TableDocument);
            }
        }

        #region Helper methods

        public override KDictionariesDataSet.dict_specialistsRow AddNewDirtyRow()
        {
            return AddNewDirtyRow(Table);
        }

        public static KDictionariesDataSet.dict_specialistsRow AddNewDirtyRow(KDictionariesDataSet.dict_specialistsDataTable table)
        {
            var newRow = table.Newdict_specialistsRow();
            // The new specialist row is added to Table immediately with a placeholder name and
            // status 1, and it is stored by the next Save.
            newRow.name = "<wpisz nazwę>";
            newRow.status = 1;
            table.Adddict_specialistsRow(newRow);
            return newRow;
        }
        #endregion

        /// <summary>
        /// Empty: neither table gets seeded values from the package.
        /// </summary>
        public override void AddInitialValues(InitialDataGroupsPackage initialData) { }
    }
}
