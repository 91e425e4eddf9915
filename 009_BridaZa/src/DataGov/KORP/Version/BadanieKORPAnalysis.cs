using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BridaZa.DataGov.KORP.Elementy.Constans;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.Documents;

namespace BridaZa.DataGov.KORP.Version
{
    /// <summary>
    /// The rule by which the older KORP study (stored below version 5) reads its cards A and C, each one
    /// karta_korp_ac row: a sphere's {X}_age is the age level its six marks {X}1..{X}6 test. It holds no view
    /// type, so it stands apart from the study, as the newer study's BadanieACAnalysis does.
    /// </summary>
    public static class BadanieKORPAnalysis
    {
        /// <summary>
        /// The number of attempts passed ("+") from which a sphere counts as achieved at its age level, as the
        /// profile marks it.
        /// </summary>
        public const int WynikOsiagniety = 4;

        /// <summary>
        /// The cards' rows in the order they were made. Every sphere of the last card must be marked (else
        /// NoFill, or NeedFillRealm with the spheres in info); each sphere then takes its latest result: fewer
        /// than four "+" lead to the sphere's younger age level on a new card C, or, below the youngest, to
        /// the PRE card; an achieved sphere with some attempt not passed is examined further on card D.
        /// </summary>
        public static KORP_AnalysisResult AnalysisCards(IList<DataRowView> cards, Func<char, string, KorpAbility> getAbility,
            IDictionary<char, string> sferyForKorpC, IDictionary<char, int> sferyForKorpD, IList<char> sferyForKorpPREAG, out string info)
        {
            info = null;
            if (cards.Count == 0)
                return KORP_AnalysisResult.NoCard;

            var last = Abilities(cards[cards.Count - 1], getAbility).ToList();
            if (last.All(x => x.GetResult() == -1))
                return KORP_AnalysisResult.NoFill;
            var notFilled = last.Where(x => x.GetResult() < 0).Select(x => x.Sfera).ToList();
            if (notFilled.Count > 0)
            {
                info = string.Join(", ", notFilled);
                return KORP_AnalysisResult.NeedFillRealm;
            }

            var seen = new HashSet<char>();
            for (int i = cards.Count - 1; i >= 0; i--)
                foreach (var ability in Abilities(cards[i], getAbility))
                {
                    int result = ability.GetResult();
                    if (result < 0 || !seen.Add(ability.Sfera))
                        continue;
                    if (result >= WynikOsiagniety)
                    {
                        if (result < 6)
                            sferyForKorpD[ability.Sfera] = i;
                        continue;
                    }
                    int position = ability.Parent == null ? -1 : ability.Parent.Ability.IndexOf(ability);
                    if (position > 0)
                        sferyForKorpC[ability.Sfera] = ability.Parent.Ability[position - 1].Age;
                    else
                        sferyForKorpPREAG.Add(ability.Sfera);
                }

            if (sferyForKorpPREAG.Count > 0)
                return sferyForKorpC.Count > 0 ? KORP_AnalysisResult.KorpCandKorpPRE : KORP_AnalysisResult.OnlyKorpPRE;
            if (sferyForKorpC.Count > 0)
                return KORP_AnalysisResult.OnlyKorpC;
            return KORP_AnalysisResult.Finish;
        }

        /// <summary>
        /// What the study hands to its therapy programme (PTRP), as the newer study's
        /// BadanieACAnalysis.ResultsForTherapyProgram does: on each card's row, every sphere marked below
        /// WynikOsiagniety gives its attempts not marked "+", one therapy card per sphere, age level (the
        /// programme's IdAge) and category.
        /// </summary>
        public static TherapyCardsList ResultsForTherapyProgram(IEnumerable<DataRowView> cards, Func<char, string, KorpAbility> getAbility)
        {
            var list = new TherapyCardsList();
            foreach (var card in cards)
                foreach (var ability in Abilities(card, getAbility))
                {
                    int result = ability.GetResult();
                    if (result < 0 || result >= WynikOsiagniety)
                        continue;
                    for (int i = 1; i <= ability.Attempts.Count; i++)
                        if (!ability.GetResultPositiveAt(i))
                        {
                            var attempt = ability.Attempts[i - 1];
                            list.AddAttempt(ability.Sfera.ToString(), ability.Age, attempt.CategoryId, ability.Sfera + attempt.Attempt);
                        }
                }
            return list;
        }

        /// <summary>
        /// The codes under which this generation stored its cards in karta_main (KP-C/n keeps its number in
        /// numer).
        /// </summary>
        public static readonly IReadOnlyDictionary<string, StudyCardTypes> KodyKart = new Dictionary<string, StudyCardTypes>
        {
            { "KP-A", StudyCardTypes.TypeA }, { "KP-C", StudyCardTypes.TypeC }, { "KP-D", StudyCardTypes.TypeD },
            { "KP-PRE/A-G", StudyCardTypes.TypePreXX }, { "KP-P", StudyCardTypes.TypeP }
        };

        /// <summary>
        /// The study's stored cards A, C, D and PRE by their karta_main rows, in the order they were made: card A,
        /// card D and the PRE card (a row KP-PRE/A-G a sphere) once, each card C.
        /// </summary>
        public static List<KeyValuePair<StudyCardTypes, int>> StoredAnalysisCards(IEnumerable<badanieDataSet.karta_mainRow> kartaMain)
        {
            var cards = new List<KeyValuePair<StudyCardTypes, int>>();
            foreach (var row in kartaMain.Where(x => x.RowState != DataRowState.Deleted).OrderBy(x => x.id))
            {
                if (!KodyKart.TryGetValue(row.typ_karty.Trim(), out var type) || type == StudyCardTypes.TypeP)
                    continue;
                if (type == StudyCardTypes.TypeC || cards.All(x => x.Key != type))
                    cards.Add(new KeyValuePair<StudyCardTypes, int>(type, row.id));
            }
            return cards;
        }

        /// <summary>
        /// The spheres a card's row tests (those with an age level), each bound to the row.
        /// </summary>
        private static IEnumerable<KorpAbility> Abilities(DataRowView card, Func<char, string, KorpAbility> getAbility)
        {
            for (char sfera = 'A'; sfera <= 'G'; sfera++)
            {
                string age = card[sfera + "_age"].ToString();
                var ability = age.Length == 0 ? null : getAbility(sfera, age);
                if (ability == null)
                    continue;
                ability.SetData(card, sfera);
                yield return ability;
            }
        }
    }
}
