/*
 * Loads sphere E of KOLD and binds its second level to a karta_ac row with four marked attempts.
 * It then checks that the study analysis finishes the study on that level alone.
 */
using System.Collections.Generic;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.DataGov.General.Study;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;
using DalbeBex.Common.Xml;
using KDocuments.BridaZa.Schema.DocumentElements;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    // The KOLD study over its own sphere definition, read where the study reads it (its type's folder).
    public class KoldAnalysisTests
    {
        [Fact]
        public void ArticulationCardOfTheAgeScoredRightFinishesTheStudy()
        {
            Sphere sphere;
            using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(DocumentType.KOLD, "E", -1, null), typeof(DocumentVersions)))
                sphere = XmlSerialize.Load<Sphere>(stream);
            var row = new badanieDataSet().karta_ac.DefaultView.AddNew();
            row["Sphere"] = "E";
            row["Age"] = "RZ_3_4";
            // Three attempts are passed and one failed, at the age RZ_3_4 written to the row.
            foreach (var (attempt, mark) in new[] { (1, "+"), (2, "+"), (3, "+"), (4, "-") })
                row[$"A{attempt}_result"] = mark;
            row.EndEdit();
            // Levels[1] is taken by position, and the next assertion confirms that it is the
            // RZ_3_4 level.
            var level = sphere.Levels[1];
            level.DataRowView = row;

            Assert.Equal("RZ_3_4", level.Age);
            Assert.Equal(Level.RESULT_P, level.ScoreClassification);
            // The level is passed as both lists, with empty collections for the rest, and the info
            // out value is discarded.
            Assert.Equal(StudyResult.Finish, BadanieACAnalysis.AnalysisLevels(new[] { level }, new[] { level },
                new Dictionary<string, Level>(), new Dictionary<string, Level>(), new List<string>(), out _));
        }
    }
}
