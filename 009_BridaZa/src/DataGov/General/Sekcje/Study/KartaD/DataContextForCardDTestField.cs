using System.Data;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaD
{
    /// <summary>
    /// One attempt of a card D or PRE row: the attempt's definition and the row of results by age
    /// level it is marked in.
    /// </summary>
    public class DataContextForCardDTestField
    {
        public Test Test { get; set; }
        public DataRowView DataRowView { get; set; }
    }
}
