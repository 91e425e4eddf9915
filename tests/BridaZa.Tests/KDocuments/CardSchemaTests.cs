/*
 * Loads a sphere definition and a category list from in-memory XML through the loaders the cards
 * use, then checks how a level scores its bound card row and how change flags travel through the
 * tree. All three tests load the same SphereXml, which has three tests on level RZ_3 and one on
 * RZ_4. Text turns each string into a UTF-8 stream.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using DalbeBex.Common.Xml;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements;
using Xunit;

namespace BridaZa.Tests.KDocuments
{
    // Age is a WPF IValueConverter, so the age collection and the whole DocumentSchemaManager can't
    // load here (nor the moves between ages, which ask it); the sphere and category files are read
    // as the cards read them.
    public class CardSchemaTests
    {
        private const string SphereXml =
            @"<Sphere Type=""R"" Title=""Rozumienie"" HasPre=""true"">
                <Level Age=""RZ_3"" ResultPositiveMen=""2"" ResultHight=""3"">
                  <Test Id=""1"" Description=""a"" IdCategory=""0"" IdGroup=""1"" />
                  <Test Id=""2"" Description=""b"" IdCategory=""1"" IdGroup=""2"" />
                  <Test Id=""3"" Description=""c"" IdCategory=""1"" IdGroup=""3"" />
                </Level>
                <Level Age=""RZ_4""><Test Id=""4"" IdGroup=""1"" /></Level>
              </Sphere>";

        private static Stream Text(string xml) => new MemoryStream(Encoding.UTF8.GetBytes(xml));

        [Fact]
        public void SphereAndCategoriesAreReadFromTheirDefinitionFiles()
        {
            var sphere = XmlSerialize.Load<Sphere>(Text(SphereXml));
            var categories = CategoryCollection.Load(Text(@"<CategoryCollection><Category CatId=""1"" Title=""Słuch"" /></CategoryCollection>"));

            Assert.Equal(new[] { "RZ_3", "RZ_4" }, sphere.Levels.Select(x => x.Age));
            // Test Id 2 in a sphere of Type R yields the attempt R2, and the next line shows that
            // each test's Parent is the level holding it.
            Assert.Equal("R2", sphere.Levels[0].Tests[1].Attempt);
            Assert.Same(sphere.Levels[1], sphere.Levels[1].Tests[0].Parent);
            Assert.Equal("Słuch", categories.Categories.Single().Title);
        }

        [Fact]
        public void LevelIsScoredFromTheResultsInTheCardRow()
        {
            var level = XmlSerialize.Load<Sphere>(Text(SphereXml)).Levels[0];
            var table = new DataTable();
            foreach (var column in new[] { "A1_result", "A2_result", "A3_result" })
                table.Columns.Add(column);
            table.Rows.Add("+", "-", null);
            // Results come from the bound row: "+", "-" and an empty third answer leave the level
            // incomplete, with a score of -3.
            level.DataRowView = table.DefaultView[0];
            Assert.Equal(LevelState.NoComplete, level.State);
            Assert.Equal(-3, level.Score);

            // Answering the third test completes the level: two "+" against ResultPositiveMen of 2
            // give a score of 2 and RESULT_P, and all three "-" give RESULT_PRE.
            level.Tests[2].Result = "+";
            Assert.Equal(2, level.Score);
            Assert.Equal(Level.RESULT_P, level.ScoreClassification);

            level.Tests[0].Result = "-";
            level.Tests[2].Result = "-";
            Assert.Equal(Level.RESULT_PRE, level.ScoreClassification);

            // The custom analysis replaces the built-in scoring, and its fixed score of 5, above
            // ResultHight 3, is classified RESULT_W.
            level.SetNewAnalisysFunction((Level l, out int score, out LevelState state) => { score = 5; state = LevelState.Normal; });
            Assert.Equal(LevelState.Normal, level.State);
            Assert.Equal(Level.RESULT_W, level.ScoreClassification);
        }

        [Fact]
        public void AChangeMarksTheSphereAndAcceptingClearsTheTests()
        {
            var sphere = XmlSerialize.Load<Sphere>(Text(SphereXml));
            // Accepting first means the flags checked below come from the one edit alone.
            sphere.AcceptChanged();
            var test = sphere.Levels[1].Tests[0];
            test.Description = "nowy";
            // The edit marks its own level and the sphere above it but not the sibling level, and
            // accepting at the sphere later clears it down to the test.
            Assert.True(sphere.Levels[1].IsChanged);
            Assert.True(sphere.IsChanged);
            Assert.False(sphere.Levels[0].IsChanged);

            sphere.AcceptChanged();
            Assert.False(test.IsChanged);
        }
    }
}
