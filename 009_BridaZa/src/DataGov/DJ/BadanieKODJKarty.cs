using System.Collections.Generic;
using System.Data;
using System.Linq;
using BridaZa.Documents;

namespace BridaZa.DataGov.DJ
{
    /// <summary>
    /// The cards of the DJ study by their codes, each with its card table (karta_dj_*). It holds no view
    /// type, so it stands apart from the study (BadanieKODJ), as BadanieKORPAnalysis does.
    /// </summary>
    public static class BadanieKODJKarty
    {
        /// <summary>
        /// The DJ card codes in their order, with their card tables.
        /// </summary>
        public static readonly (string Code, string Table)[] Cards =
        {
            ("DJ-1", "karta_dj_1"), ("DJ-2.1", "karta_dj_21"), ("DJ-2.2", "karta_dj_22"), ("DJ-3", "karta_dj_3"), ("DJ-4", "karta_dj_4"),
            ("DJ-5", "karta_dj_5"), ("DJ-6", "karta_dj_6"), ("DJ-7", "karta_dj_7"), ("DJ-8.1;8.2", "karta_dj_8")
        };

        /// <summary>
        /// The cards a stored study opens with, in the codes' order: one for each of its karta_main rows of a
        /// DJ code (with the row's id), and a fresh one (no id) for each code it holds no row of, as a card
        /// makes its row only when it is first shown.
        /// </summary>
        public static List<(string Code, int? KartaMainId)> StoredCards(IEnumerable<badanieDataSet.karta_mainRow> kartaMain)
        {
            var rows = kartaMain.Where(x => x.RowState != DataRowState.Deleted).OrderBy(x => x.id).ToList();
            var cards = new List<(string Code, int? KartaMainId)>();
            foreach (var card in Cards)
            {
                var stored = rows.Where(x => x["typ_karty"].ToString().Trim() == card.Code).Select(x => (card.Code, (int?)x.id)).ToList();
                cards.AddRange(stored.Count > 0 ? stored : new List<(string, int?)> { (card.Code, null) });
            }
            return cards;
        }
    }
}
