using System.Linq;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.DataGov.General.Study;
using BridaZa.Documents.General;

namespace BridaZa.DataGov.General
{
    /// <summary>
    /// A card of the path of an A/C study (A, C, D, PRE): it stands in the study's cards of the path
    /// and, when it is the last of them and its kind allows, can be taken out again.
    /// </summary>
    public class KartaBadaniaCanRemove : KartaBadania, ICardRemove
    {
        public KartaBadaniaCanRemove(BadanieAC badanie, string kartaCode, string title, int? kartaIndex)
            : base(badanie, kartaCode, title, kartaIndex ?? 0)
        {
            BadanieAC = badanie;
        }

        public BadanieAC BadanieAC { get; }

        /// <summary>
        /// The card's kind may be removed.
        /// </summary>
        internal virtual bool IsRemovable => true;

        /// <summary>
        /// Only the last card of the path, still editable, whose kind allows it.
        /// </summary>
        public virtual bool CanRemove()
        {
            if (BadanieAC.StudyCards.Count == 0)
                return true;
            if (BadanieAC.StudyCards.LastOrDefault() != this)
                return false;
            if (IsReadOnly != 0)
                return false;
            return IsRemovable;
        }

        /// <summary>
        /// Binds the card's levels to its rows once they are loaded.
        /// </summary>
        public virtual void PrepareLevel()
        {
        }

        /// <summary>
        /// Loads a card of which the study holds more than one (a card C) by its karta_main row.
        /// </summary>
        internal void LoadCardFromBaseById(int kartaMainId)
        {
            LoadCardFromBaseWhere(Badanie.DatabaseProvider, this, "id=" + kartaMainId, out var kartaMainRowView, out var datyBadan);
            KartaMainRowView = kartaMainRowView;
            DatyBadan = datyBadan;
            if (KartaMainRowView != null)
                PrepareLevel();
        }
    }
}
