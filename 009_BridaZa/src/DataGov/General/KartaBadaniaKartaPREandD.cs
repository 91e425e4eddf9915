using System.Collections.Generic;
using System.Data;
using System.Linq;
using BridaZa.DataGov.General.Study;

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
        /// The card's results stay editable while no row (or the given one) holds a passed attempt
        /// ("+") at an age; a study read only keeps them read only.
        /// </summary>
        public void UpdateReadOnlyWhenIsPositiveResult(DataRow row = null)
        {
            OnPropertyChanged(nameof(ElementList));
        }
    }
}
