using System.Data;

namespace BridaZa.Documents.badanieDataSetTableAdapters
{
    /// <summary>
    /// A card table keyed by id_karty: its rows of one card, or of every card of one study.
    /// </summary>
    public class karta_CardTableAdapter<TTable> : BadanieTableAdapter<TTable> where TTable : DataTable
    {
        private readonly string _tableName;

        public karta_CardTableAdapter(string tableName) : base(tableName)
        {
            _tableName = tableName;
        }

        public int FillByIdKarty(TTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);

        public int FillByIdBadania(TTable dataTable, int idBadania)
        {
            return FillWhere(dataTable, $"SELECT * FROM [{_tableName}] WHERE [id_karty] IN (SELECT [id] FROM [karta_main] WHERE [id_badania] = @value)", idBadania);
        }
    }
}
