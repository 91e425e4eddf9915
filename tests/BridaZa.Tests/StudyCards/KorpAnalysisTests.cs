using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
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
    // The analysis of the KORP study (version 5 and over) over its sphere definition as the program ships it:
    // a card row of karta_ac scores the sphere's level, and the study's rule picks the next card. The rules
    // that look up the age before or after (a low or high result) read the age levels, which are WPF
    // converters and can't load here.
    public class KorpAnalysisTests
    {
        private static Sphere LoadSphere(char sphere)
        {
            // The path the study reads for its current definitions.
            string path = DocumentVersions.GetPathForSphereFile(DocumentType.KORP, sphere.ToString(), -1, null);
            using (var stream = DocumentVersions.StreamFromResource(path, typeof(DocumentVersions)))
                return XmlSerialize.Load<Sphere>(stream);
        }

        // The sphere's level of the age on a card: its row in karta_ac with the marks of the attempts.
        private static Level Tested(Sphere sphere, string age, params string[] marks)
        {
            var table = new badanieDataSet().karta_ac;
            var row = table.DefaultView.AddNew();
            row["Sphere"] = sphere.Type;
            row["Age"] = age;
            for (int i = 0; i < marks.Length; i++)
                row[$"A{i + 1}_result"] = marks[i];
            row.EndEdit();
            var level = sphere.Levels.First(x => x.Age == age);
            level.DataRowView = row;
            return level;
        }

        private static StudyResult Analyse(out Dictionary<string, Level> cardC, out List<string> pre, out string info, params Level[] levels)
        {
            cardC = new Dictionary<string, Level>();
            pre = new List<string>();
            return BadanieACAnalysis.AnalysisLevels(levels, levels, cardC, new Dictionary<string, Level>(), pre, out info);
        }

        [Fact]
        public void ResultRightForTheAgeFinishesTheStudy()
        {
            Assert.Equal(new[] { "A", "B", "C", "D", "E", "F", "G" }, DocumentVersions.GetSphereKeys(DocumentType.KORP));
            var level = Tested(LoadSphere('A'), "RZ_5", "+", "+", "+", "+", "-", "-");
            Assert.Equal(4, level.Score);
            Assert.Equal(Level.RESULT_P, level.ScoreClassification);
            Assert.Equal(StudyResult.Finish, Analyse(out _, out _, out _, level));
        }

        [Fact]
        public void NoPassedAttemptOnASphereWithPreLevelsNeedsThePreCard()
        {
            var level = Tested(LoadSphere('C'), "RZ_3", "-", "-", "-", "-", "-", "-");
            Assert.Equal(Level.RESULT_PRE, level.ScoreClassification);
            Assert.Equal(StudyResult.NeedUsePathPRE, Analyse(out _, out var pre, out _, level));
            Assert.Equal(new[] { "C" }, pre);
        }

        [Fact]
        public void ALevelOnlyPartlyMarkedMustBeFilledFirst()
        {
            var filled = Tested(LoadSphere('A'), "RZ_5", "+", "+", "+", "+", "+", "+");
            var partly = Tested(LoadSphere('D'), "RZ_5", "+", "", "", "", "", "");
            Assert.Equal(StudyResult.NeedFillRealm, Analyse(out _, out _, out var info, filled, partly));
            Assert.Equal("D", info);
        }

        // Every KORP sphere has PRE levels, so no card A or PRE is made until the path is chosen: a new
        // study must be able to choose it, a preview or a study whose results are locked not.
        [Fact]
        public void PathCanBeChosenOnANewOrEditedStudyWhoseResultsMayChange()
        {
            Assert.All(DocumentVersions.GetSphereKeys(DocumentType.KORP), x => Assert.True(LoadSphere(x[0]).HasPre));
            Assert.True(BadanieACAnalysis.CanChoosePath(DocumentOpenMode.New, true));
            Assert.True(BadanieACAnalysis.CanChoosePath(DocumentOpenMode.Edit, true));
            Assert.False(BadanieACAnalysis.CanChoosePath(DocumentOpenMode.Preview, true));
            Assert.False(BadanieACAnalysis.CanChoosePath(DocumentOpenMode.New, false));
        }

        // A programme made from the study (PTRP) gets a therapy card per sphere, age level and category of
        // the attempts not passed on a level below the norm; each card finds its detailed goal in the
        // shipped programme by the sphere, the age code, the category and the attempt.
        [Fact]
        public void FailedAttemptsOfALowLevelBecomeTherapyCardsWithTheirGoals()
        {
            var low = Tested(LoadSphere('A'), "RZ_5", "+", "+", "-", "-", "-", "+");
            var passed = Tested(LoadSphere('B'), "RZ_5", "+", "+", "+", "+", "-", "+");
            Assert.Equal(Level.RESULT_N, low.ScoreClassification);

            var cards = BadanieACAnalysis.ResultsForTherapyProgram(new[] { low, passed }).CardSpecyfications;
            Assert.Equal(new[] { "A3", "A4", "A5" }, cards.SelectMany(x => x.Attempts));
            XElement programme;
            using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForTherapyFile(DocumentType.PTRP, -1), typeof(DocumentVersions)))
                programme = XDocument.Load(stream).Root;
            Assert.All(cards, card => Assert.Contains(programme.Elements("CelOgolny")
                .Where(x => ((string)x.Attribute("Title")).StartsWith(card.SphereType + "."))
                .Elements("CelSzczegolowy"), goal => (string)goal.Attribute("IdAge") == card.CodeAge && (int)goal.Attribute("IdCat") == card.IdCategory
                    && goal.Elements("Proba").Any(x => card.Attempts.Contains((string)x.Attribute("Attempt")))));
        }

        [Fact]
        public void ANewCardsRowsTakeTheIdTheDatabaseGivesTheCard()
        {
            var data = new badanieDataSet();
            var card = data.karta_main.DefaultView.AddNew();
            card.EndEdit();
            var row = data.karta_ac.DefaultView.AddNew();
            row["Id_karty"] = card["id"];
            row.EndEdit();
            card["id"] = 42;
            Assert.Equal(42, row["Id_karty"]);
            card.Delete();
            Assert.Equal(0, data.karta_ac.Rows.Cast<System.Data.DataRow>().Count(x => x.RowState != System.Data.DataRowState.Deleted));
        }
    }
}
