using System.Collections.Generic;
using System.Linq;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.Stuff.General.Documents;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.General.Study
{
    /// <summary>
    /// The rule by which an A/C study (BadanieAC) reads its filled cards. It holds no view type, so
    /// it stands apart from the study.
    /// </summary>
    public static class BadanieACAnalysis
    {
        /// <summary>
        /// The path (A or PRE) can be chosen on a study opened new or for editing, not for preview,
        /// while its results may be changed.
        /// </summary>
        public static bool CanChoosePath(DocumentOpenMode openMode, bool canEditResult) =>
            (openMode & (DocumentOpenMode.New | DocumentOpenMode.Edit)) != 0 && (openMode & DocumentOpenMode.ReadOnly) == 0 && canEditResult;

        /// <summary>
        /// The rule of the analysis over the spheres' levels (the last card's first): each sphere
        /// takes its latest level. The last card's levels must be filled; a low result (N) leads to
        /// the sphere's lower age level on a new card C, or to card D when there is none below; a
        /// result of no passed attempt on a sphere with PRE levels leads to its PRE card; a high
        /// result (W) of a sphere that may go up offers a card C of the higher level. The spheres that
        /// need a card C get the level it tests.
        /// </summary>
        public static StudyResult AnalysisLevels(IList<Level> levels, IList<Level> lastCardLevels,
            IDictionary<string, Level> levelForNewCardC, IDictionary<string, Level> sphereForExtendCardD, IList<string> sphereForGenerateCardPRE, out string info)
        {
            info = null;
            if (lastCardLevels.Count > 0 && lastCardLevels.All(x => x.Score == -2 || x.Score == -1))
                return StudyResult.NoFill;
            var notFilled = lastCardLevels.Where(x => x.Score < 0).Select(x => x.FindParent<Sphere>()?.Type).ToList();
            if (notFilled.Count > 0)
            {
                info = string.Join(", ", notFilled);
                return StudyResult.NeedFillRealm;
            }

            bool canUp = false;
            var seen = new HashSet<string>();
            foreach (var level in levels)
            {
                var sphere = level.FindParent<Sphere>();
                if (sphere == null || !seen.Add(sphere.Type))
                    continue;
                switch (level.ScoreClassification)
                {
                    case Level.RESULT_PRE:
                        sphereForGenerateCardPRE.Add(sphere.Type);
                        break;
                    case Level.RESULT_N:
                        var lower = level.GetNextLevelForLowScore();
                        if (lower != null && !levels.Any(x => x.FindParent<Sphere>() == sphere && x.Age == lower.Age))
                            levelForNewCardC[sphere.Type] = lower;
                        else if (lower == null && sphere.CanCreateCardD)
                            sphereForExtendCardD[sphere.Type] = level;
                        break;
                    case Level.RESULT_W:
                        var higher = sphere.CanUpResult ? level.GetNextLevelForHightScore() : null;
                        if (higher != null && !levels.Any(x => x.FindParent<Sphere>() == sphere && x.Age == higher.Age))
                            canUp = true;
                        break;
                }
            }

            if (sphereForGenerateCardPRE.Count > 0)
                return levelForNewCardC.Count > 0 ? StudyResult.NeedCanCardPRE : StudyResult.NeedUsePathPRE;
            if (levelForNewCardC.Count > 0)
                return StudyResult.OnlyNewCardC;
            if (canUp)
                return StudyResult.CanCreateNewCardC;
            return StudyResult.Finish;
        }

        /// <summary>
        /// What the study hands to its therapy programme: the attempts not passed (marked, not "+")
        /// of the levels the analysis scores below the norm (N, or PRE when none passed), one
        /// therapy card per sphere, age level and category.
        /// </summary>
        public static TherapyCardsList ResultsForTherapyProgram(IEnumerable<Level> levels)
        {
            var list = new TherapyCardsList();
            foreach (var level in levels.Where(x => x.ScoreClassification == Level.RESULT_N || x.ScoreClassification == Level.RESULT_PRE))
                foreach (var test in level.Tests.Where(x => x.Result != null && x.Result != "+"))
                    list.AddTest(test);
            return list;
        }
    }
}
