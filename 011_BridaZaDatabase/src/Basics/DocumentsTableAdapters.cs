using BridaZa.Documents.badanieDataSetTableAdapters;

namespace BridaZa.Database.DocumentsTableAdapters
{
    /// <summary>
    /// Reads and writes the study rows of <see cref="Documents"/>.
    /// </summary>
    public class badaniaTableAdapter : BadanieTableAdapter<Documents.badaniaDataTable>
    {
        public badaniaTableAdapter() : base("badania") { }

        public int FillByIdBadania(Documents.badaniaDataTable dataTable, int idBadania) => FillById(dataTable, idBadania);
    }
}
