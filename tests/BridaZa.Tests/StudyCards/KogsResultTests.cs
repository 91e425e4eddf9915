/*
 * Loads the shipped KOGS sphere definitions and scores a level from a data row. Scored binds the
 * MSC_2 level of sphere A to a row of a small table, with KOGSLevelScore.AnalisysLevel as its
 * analysis. The last test binds the first level of every sphere to a karta_ac row and writes its
 * comments through the level.
 */
using System.Data;
using System.Linq;
using BridaZa.DataGov.KOGS.Parts;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;
using DalbeBex.Common.Xml;
using KDocuments.BridaZa.Schema.DocumentElements;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    // A KOGS part's level scored by the test card's rule (the sum of 0/1/2 points) over the sphere
    // definition of the individual path, read as the study reads it.
    public class KogsResultTests
    {
        private static Level Scored(params string[] points)
        {
            // The sphere keys are checked first, so a change to them fails here rather than
            // somewhere in the scoring.
            Assert.Equal(new[] { "A", "B", "C", "D", "M" }, DocumentVersions.GetSphereKeys(DocumentType.KOGS));
            Sphere sphere;
            using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(DocumentType.KOGS, "A", -1, "Individual"), typeof(DocumentVersions)))
                sphere = XmlSerialize.Load<Sphere>(stream);
            // A bare table holding only the columns for sphere A's three results and its comments
            // is enough for the level to read.
            var table = new DataTable();
            foreach (var name in new[] { "A1_result", "A2_result", "A3_result", "A_comments" })
                table.Columns.Add(name, typeof(string));
            var row = table.DefaultView.AddNew();
            for (int i = 0; i < points.Length; i++)
                row[$"A{i + 1}_result"] = points[i];
            // EndEdit commits the new row before the level reads it.
            row.EndEdit();
            var level = sphere.Levels.Single(x => x.Age == "MSC_2");
            level.SetNewAnalisysFunction(KOGSLevelScore.AnalisysLevel);
            level.DataRowView = row;
            return level;
        }

        [Fact]
        public void PointsOfTheTestsGiveTheLevelsClassification()
        {
            Assert.Equal(Level.RESULT_P, Scored("2", "1", "2").ScoreClassification);
            // The points 2+1+2 add up to 5 and give RESULT_P, and 1+0+1 add up to 2 and give
            // RESULT_N.
            Assert.Equal(Level.RESULT_N, Scored("1", "0", "1").ScoreClassification);
        }

        [Fact]
        public void LevelWithATestNotScoredIsIncomplete()
        {
            // Only two of the three results are set and the third stays DBNull, so the level
            // reports a Score of -3 and the state NoComplete.
            var level = Scored("2", "2");
            Assert.Equal(-3, level.Score);
            Assert.Equal(LevelState.NoComplete, level.State);
        }

        [Fact]
        public void EverySpheresCommentsHaveTheirColumnInTheCardsRow()
        {
            foreach (var key in DocumentVersions.GetSphereKeys(DocumentType.KOGS))
            {
                Sphere sphere;
                using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(DocumentType.KOGS, key, -1, "Individual"), typeof(DocumentVersions)))
                    sphere = XmlSerialize.Load<Sphere>(stream);
                var row = new BridaZa.Documents.badanieDataSet().karta_ac.DefaultView.AddNew();
                var level = sphere.Levels.First();
                level.DataRowView = row;
                level.Comments = "uwagi " + key;
                // Comments set on the level land in the column named after sphere.Type, so
                // karta_ac needs one such column for every sphere.
                Assert.Equal("uwagi " + key, row[sphere.Type + "_comments"]);
            }
        }
    }
}
