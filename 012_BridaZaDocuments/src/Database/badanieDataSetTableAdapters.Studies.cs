/*
 * Serves the card tables keyed by id_karty, each fixed to one table name and typed table by a
 * one-line subclass. A fill selects the rows of one card or, through karta_main, the rows of every
 * card of one study. Connection and updates come from the base adapter.
 */
using System.Data;

namespace BridaZa.Documents.badanieDataSetTableAdapters
{
    /// <summary>
    /// A card table keyed by id_karty: its rows of one card, or of every card of one study.
    /// </summary>
    public class karta_CardTableAdapter<TTable> : BadanieTableAdapter<TTable> where TTable : DataTable
    {
        /// <summary>
        /// The base keeps its copy private, and the study query below needs the name.
        /// </summary>
        private readonly string _tableName;

        public karta_CardTableAdapter(string tableName) : base(tableName)
        {
            _tableName = tableName;
        }

        public int FillByIdKarty(TTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);

        public int FillByIdBadania(TTable dataTable, int idBadania)
        {
            // The subquery lists the ids of the study's karta_main rows, so a study with cards 3
            // and 5 yields the rows whose id_karty is 3 or 5, and a study with no card yields
            // none.
            return FillWhere(dataTable, $"SELECT * FROM [{_tableName}] WHERE [id_karty] IN (SELECT [id] FROM [karta_main] WHERE [id_badania] = @value)", idBadania);
        }
    }

    public class karta_kojd_afa_ITableAdapter : karta_CardTableAdapter<badanieDataSet.karta_kojd_afa_IDataTable> { public karta_kojd_afa_ITableAdapter() : base("karta_kojd_afa_I") { } }
    public class karta_kojd_afa_IITableAdapter : karta_CardTableAdapter<badanieDataSet.karta_kojd_afa_IIDataTable> { public karta_kojd_afa_IITableAdapter() : base("karta_kojd_afa_II") { } }
    public class karta_kojd_afa_PBMTableAdapter : karta_CardTableAdapter<badanieDataSet.karta_kojd_afa_PBMDataTable> { public karta_kojd_afa_PBMTableAdapter() : base("karta_kojd_afa_PBM") { } }
    public class karta_korp_acTableAdapter : karta_CardTableAdapter<badanieDataSet.karta_korp_acDataTable> { public karta_korp_acTableAdapter() : base("karta_korp_ac") { } }
    public class karta_korp_pre_pTableAdapter : karta_CardTableAdapter<badanieDataSet.karta_korp_pre_pDataTable> { public karta_korp_pre_pTableAdapter() : base("karta_korp_pre_p") { } }
}
