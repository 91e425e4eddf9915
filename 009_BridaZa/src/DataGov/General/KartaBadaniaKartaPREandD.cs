using System.Collections.Generic;
using System.Data;
using System.Linq;
using BridaZa.DataGov.General.Sekcje.Study.KartaD;
using BridaZa.DataGov.General.Study;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.General
{
    /// <summary>
    /// The cards D and PRE of an A/C study: rows of attempts by age level (columns P1, P2, … in the
    /// order of the study's ages) and the list of the elements the card shows.
    /// </summary>
    public class KartaBadaniaKartaPREandD : KartaBadaniaCanRemove
    {
        public KartaBadaniaKartaPREandD(BadanieAC badanie, string kartaCode, string title, int kartaIndex)
            : base(badanie, kartaCode, title, kartaIndex)
        {
        }

        /// <summary>
        /// The elements of the card in the order they are shown: spheres, categories, group headers, attempts.
        /// </summary>
        public List<object> ElementList { get; } = new List<object>();

        /// <summary>
        /// A changed row locks its attempts of younger ages once one is passed.
        /// </summary>
        protected void DataTableD_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Change || e.Action == DataRowAction.Add)
                UpdateReadOnlyWhenIsPositiveResult(e.Row);
        }

        /// <summary>
        /// An attempt of a row (of the given row, or of every row) is locked once the row holds a
        /// passed attempt ("+") of an older age, which counts for the younger ones; a card read only
        /// keeps every attempt locked.
        /// </summary>
        public void UpdateReadOnlyWhenIsPositiveResult(DataRow row = null)
        {
            bool cardReadOnly = IsReadOnly != DocumentOpenStatus.None;
            foreach (var field in ElementList.OfType<DataContextForCardDTestField>())
            {
                var fieldRow = field.DataRowView?.Row;
                if (fieldRow == null || (row != null && fieldRow != row))
                    continue;
                string column = CardFieldsForCardD.ResultColumn(field);
                bool passedOlder = column != null && fieldRow.Table.Columns.Cast<DataColumn>()
                    .Any(x => x.ColumnName.Length > 1 && x.ColumnName[0] == 'P' && int.TryParse(x.ColumnName.Substring(1), out int age)
                        && age > int.Parse(column.Substring(1)) && fieldRow.RowState != DataRowState.Deleted && fieldRow[x]?.ToString() == "+");
                field.IsReadOnly = cardReadOnly || passedOlder;
            }
        }
    }
}
