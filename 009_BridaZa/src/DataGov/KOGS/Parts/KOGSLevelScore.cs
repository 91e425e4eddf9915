using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.KOGS.Parts
{
    /// <summary>
    /// How a KOGS test card scores the level of its part in a sphere.
    /// </summary>
    public static class KOGSLevelScore
    {
        /// <summary>
        /// A KOGS level's points: the sum of its tests' results. With no result it is empty (-2),
        /// with some missing it is not complete (-3).
        /// </summary>
        public static void AnalisysLevel(Level level, out int score, out LevelState state)
        {
            int sum = 0, filled = 0;
            foreach (var test in level.Tests)
            {
                if (test.Result == null)
                    continue;
                filled++;
                if (int.TryParse(test.Result, out int points))
                    sum += points;
            }
            if (filled == 0)
            {
                score = -2;
                state = LevelState.Empty;
            }
            else if (filled < level.Tests.Count)
            {
                score = -3;
                state = LevelState.NoComplete;
            }
            else
            {
                score = sum;
                state = LevelState.Fill;
            }
        }
    }
}
