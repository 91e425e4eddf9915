/*
 * Reads the KOZE v1 card definitions (OcenaWstepna.xml and OcenaSzczegolowa.xml) as XML. Each area
 * or item they name must match a column of the matching karta_koze table in the typed
 * badanieDataSet.
 */
using System.Linq;
using System.Xml.Linq;
using BridaZa.Documents;
using BridaZa.Documents.General;
using Xunit;

namespace BridaZa.Tests.Documents
{
    public class KozeV1DefinitionTests
    {
        /// <summary>
        /// The definitions are read by resource path with LINQ to XML, not deserialized into types.
        /// </summary>
        private static XDocument Load(string file) => XDocument.Load(DocumentVersions.StreamFromResource("Resources/" + file));

        [Fact]
        public void InitialAssessmentStagesNameAreasTheCardRowHolds()
        {
            var doc = Load("OcenaWstepna.xml");
            Assert.Equal("OW", doc.Root.Name);
            var row = new badanieDataSet().karta_koze_ow;
            // The card shows the Stage of age groups 1 to 3 (group 4 uses 3); each element is bound to the column of its name.
            foreach (var age in new[] { "1", "2", "3" })
            {
                // Single fails if an age has no Stage or more than one. All of the stage's
                // descendants are its areas.
                var areas = doc.Descendants("Stage").Single(s => s.Attribute("age").Value == age).Descendants().ToList();
                // The eleven areas appear in this order, with IH last.
                Assert.Equal(new[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "IH" }, areas.Select(a => a.Name.LocalName));
                // Each area's element name is its column, and it needs title and description
                // attributes.
                Assert.All(areas, a => Assert.True(row.Columns.Contains(a.Name.LocalName) && a.Attribute("title") != null && a.Attribute("description") != null));
            }
        }

        [Fact]
        public void DetailedAssessmentHasAStagePerAreaAndAgeWithItemsTheRowHolds()
        {
            var doc = Load("OcenaSzczegolowa.xml");
            Assert.Equal("OS", doc.Root.Name);
            var row = new badanieDataSet().karta_koze_os;
            foreach (var age in new[] { "1", "2", "3", "4" })
            {
                // In OS, the stages are grouped under an Age element whose value attribute gives
                // the group. All four groups are present here.
                var stages = doc.Descendants("Age").Single(a => a.Attribute("value").Value == age).Descendants("Stage").ToList();
                Assert.Equal(new[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "IH" }, stages.Select(s => s.Attribute("type").Value));
                foreach (var value in stages.SelectMany(s => s.Descendants()))
                {
                    string id = value.Attribute("id").Value;
                    // Each item needs a column under its id, plus one for its comments.
                    Assert.True(row.Columns.Contains(id) && row.Columns.Contains(id + "_comments"), id);
                }
            }
        }
    }
}
