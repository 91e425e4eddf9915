/*
 * Loads the seven KORP sphere definitions A–G from their version-1 files and checks their shape.
 * Through the non-public KorpAbility methods it scores single card rows, and it runs
 * BadanieKORPAnalysis over badanieDataSet cards built by hand. LoadSphere, Row and Result serve
 * the sphere tests. Card, CardAC and Analysis build the older study's stored cards and run the
 * routing rule, which fills forC, forD and forPre and returns the next step. The last test
 * registers every available module in a BridaZaModuleCollection, which throws on a repeated code
 * and version.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.DataGov.KORP.Elementy.Constans;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.DataGov.KORP.Version;
using BridaZa.Documents;
using BridaZa.DataGov.Modules;
using BridaZa.Documents.General;
using BridaZa.ElementySystemu.XMLDictionary;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Modules;
using BridaZa.Stuff.Services.Modules.Interfaces;
using DalbeBex.Common.Xml;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    public class KorpSphereTests
    {
        private static KorpSfera LoadSphere(char sphere)
        {
            // The second argument picks the definition file's version: 1 here, where the
            // older-programme tests pass -1.
            string path = "Resources/DefinicjeKart/DefinicjeSferKartKORP_ABC/" + new XMLDictionary().GetKorpXmlFilename(sphere, 1);
            using (var stream = DocumentVersions.StreamFromResource(path, typeof(KorpSfera)))
                return XmlSerialize.Load<KorpSfera>(stream);
        }

        // The card's row: the age level tested in one sphere and the marks of its six attempts.
        private static DataRowView Row(char sphere, string age, params string[] marks)
        {
            var table = new DataTable();
            table.Columns.Add(sphere + "_age");
            for (int i = 1; i <= 6; i++)
                table.Columns.Add(sphere.ToString() + i);
            var row = table.NewRow();
            row[sphere + "_age"] = age;
            // Column 0 holds the age, so mark i goes to column i + 1; with fewer than six marks
            // the remaining columns stay DBNull.
            for (int i = 0; i < marks.Length; i++)
                row[i + 1] = marks[i];
            table.Rows.Add(row);
            // The ability reads a DataRowView, so the row is handed out through the table's
            // default view.
            return table.DefaultView[0];
        }

        private static int Result(KorpAbility ability, DataRowView row)
        {
            // SetData and GetResult are not public, so they are reached by reflection. SetData
            // must run first so that GetResult scores this row, and the card letter passed is
            // always 'C'.
            typeof(KorpAbility).GetMethod("SetData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ability, new object[] { row, 'C' });
            return (int)typeof(KorpAbility).GetMethod("GetResult", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ability, null);
        }

        [Fact]
        public void EachSphereDefinitionHoldsSixAttemptsForEveryAgeLevel()
        {
            foreach (char sphere in "ABCDEFG")
            {
                var sfera = LoadSphere(sphere);
                Assert.Equal(sphere, sfera.Type);
                // Each sphere is expected to hold 13 age levels, each with six attempts.
                Assert.Equal(13, sfera.Ability.Count);
                Assert.All(sfera.Ability, x => Assert.Equal(6, x.Attempts.Count));
            }
        }

        [Fact]
        public void SphereResultCountsPassedAttemptsOfTheAgeLevel()
        {
            var ability = LoadSphere('C').GetAbility("RZ_4");
            Assert.Equal("RZ_4", ability.Age);
            // Four of the six marks are '+', so the result is 4.
            Assert.Equal(4, Result(ability, Row('C', "RZ_4", "+", "+", "-", "+", "+", "-")));
            // The ability keeps the row set by Result. Positions count from 1: attempt 1 is '+'
            // and attempt 3 is the first '-', while a zero-based index 3 would point at a '+'.
            Assert.True(ability.GetResultPositiveAt(1));
            Assert.False(ability.GetResultPositiveAt(3));
        }

        [Fact]
        public void SphereResultTellsMissingMarksApart()
        {
            var ability = LoadSphere('C').GetAbility("MSC_6_8");
            // Each unscorable case has its own code: -1 when no attempt is marked, -2 when only
            // some are, and -3 when there is no row at all.
            Assert.Equal(-1, Result(ability, Row('C', "MSC_6_8", "", "", "", "", "", "")));
            Assert.Equal(-2, Result(ability, Row('C', "MSC_6_8", "+", "-", "", "", "", "")));
            Assert.Equal(-3, Result(ability, null));
        }

        [Fact]
        public void EveryPreCardRowNamesAnAttemptOfItsSphereAtThatAge()
        {
            XElement root;
            using (var stream = DocumentVersions.StreamFromResource("Resources/DefinicjeKart/DefinicjeKartKORP_PRE/DefinicjeKartKORP_PRE.xml", typeof(KorpSfera)))
                root = XDocument.Load(stream).Root;
            foreach (char sphere in "ABCDEFG")
            {
                var sfera = LoadSphere(sphere);
                // The PRE file holds 13 rows per sphere under PRE-<letter>, and each row's age and
                // attempt must resolve in that sphere's version-1 definition.
                var rows = root.Element("PRE-" + sphere).Elements("row").ToList();
                Assert.Equal(13, rows.Count);
                Assert.All(rows, row => Assert.NotNull(sfera.GetAbility(row.Attribute("age").Value).GetAttempt(row.Attribute("attempt").Value)));
            }
        }

        // The older study (stored below version 5): a card's karta_main row under its code and, for a card A/C,
        // its karta_korp_ac row with the age level and marks of each sphere it tests.
        private static badanieDataSet.karta_mainRow Card(badanieDataSet data, int id, string code)
        {
            var row = data.karta_main.NewTypedRow();
            row.id = id;
            row.typ_karty = code;
            data.karta_main.AddRow(row);
            return row;
        }

        private static DataRowView CardAC(badanieDataSet data, int id, params (char Sphere, string Age, string Marks)[] spheres)
        {
            // Every card made here is stored under the code KP-A, including the second card that
            // the routing test treats as card C.
            Card(data, id, "KP-A");
            var row = data.karta_korp_ac.DefaultView.AddNew();
            row["id_karty"] = id;
            foreach (var sphere in spheres)
            {
                row[sphere.Sphere + "_age"] = sphere.Age;
                for (int i = 0; i < 6; i++)
                    row[sphere.Sphere.ToString() + (i + 1)] = sphere.Marks[i].ToString();
            }
            row.EndEdit();
            return row;
        }

        private static KORP_AnalysisResult Analysis(IList<DataRowView> cards, Dictionary<char, string> forC, Dictionary<char, int> forD, List<char> forPre)
        {
            // The resolver loads the sphere file again on each call and picks the level by age;
            // the trailing out value is discarded.
            return BadanieKORPAnalysis.AnalysisCards(cards, (sphere, age) => LoadSphere(sphere).GetAbility(age), forC, forD, forPre, out _);
        }

        [Fact]
        public void OlderStudyOpensItsStoredCardsByTheirOldCodes()
        {
            var data = new badanieDataSet();
            foreach (var card in new[] { (1, "KP-A"), (2, "KORP-A"), (3, "KP-C"), (4, "KP-C"), (5, "KP-D"), (6, "KP-P"), (7, "KP-PRE/A-G"), (8, "KP-A"), (9, "KP-PRE/A-G"), (10, "KP-PRE/P") })
                Card(data, card.Item1, card.Item2);
            // Of the ten rows, KORP-A, KP-P, KP-PRE/P and the second KP-A (id 8) open nothing,
            // while both KP-C cards open. Each opened card is keyed by its type together with its
            // card id.
            var stored = BadanieKORPAnalysis.StoredAnalysisCards(data.karta_main);
            // The PRE card opens once, from the first of its spheres' rows.
            Assert.Equal(new[] { (StudyCardTypes.TypeA, 1), (StudyCardTypes.TypeC, 3), (StudyCardTypes.TypeC, 4), (StudyCardTypes.TypeD, 5), (StudyCardTypes.TypePreXX, 7) },
                stored.Select(x => (x.Key, x.Value)));
        }

        [Fact]
        public void OlderRuleSendsALowSphereAnAgeLevelDownAndAnAchievedOneWithAMissToCardD()
        {
            var data = new badanieDataSet();
            // Sphere A passes all six attempts, B passes four of six and C passes one of six, all
            // at RZ_4.
            var cardA = CardAC(data, 1, ('A', "RZ_4", "++++++"), ('B', "RZ_4", "++++--"), ('C', "RZ_4", "+-----"));
            var forC = new Dictionary<char, string>();
            var forD = new Dictionary<char, int>();
            var forPre = new List<char>();
            // C goes one level down, to RZ_3, for a card C, and B goes to card D with 0. A, fully
            // passed, goes nowhere, so the next step is card C only.
            Assert.Equal(KORP_AnalysisResult.OnlyKorpC, Analysis(new[] { cardA }, forC, forD, forPre));
            Assert.Equal(new Dictionary<char, string> { { 'C', "RZ_3" } }, forC);
            Assert.Equal(new Dictionary<char, int> { { 'B', 0 } }, forD);

            var cardC = CardAC(data, 2, ('C', "RZ_3", "+++++-"));
            forC.Clear();
            forD.Clear();
            // C now passes five of six at RZ_3, so nothing more is needed, and forD holds B with 0
            // and C with 1.
            Assert.Equal(KORP_AnalysisResult.Finish, Analysis(new[] { cardA, cardC }, forC, forD, forPre));
            Assert.Equal(new Dictionary<char, int> { { 'B', 0 }, { 'C', 1 } }, forD);
        }

        [Fact]
        public void OlderRuleNeedsTheLastCardFilledAndSendsTheYoungestLevelFailedToPre()
        {
            var data = new badanieDataSet();
            // Four of A's marks are spaces, so the last card counts as unfilled and the analysis
            // asks for it to be filled before it routes anything.
            var partly = CardAC(data, 1, ('A', "RZ_4", "++    "), ('B', "RZ_4", "++++++"));
            Assert.Equal(KORP_AnalysisResult.NeedFillRealm, Analysis(new[] { partly }, new Dictionary<char, string>(), new Dictionary<char, int>(), new List<char>()));

            // D fails all six attempts at MSC_1_2, the youngest level, so it is sent to the PRE
            // card instead of a lower age level.
            var youngest = CardAC(data, 2, ('D', "MSC_1_2", "------"));
            var forPre = new List<char>();
            Assert.Equal(KORP_AnalysisResult.OnlyKorpPRE, Analysis(new[] { youngest }, new Dictionary<char, string>(), new Dictionary<char, int>(), forPre));
            Assert.Equal(new[] { 'D' }, forPre);
        }

        [Fact]
        public void StudyModulesRegisterOnceEachWithTheirDocuments()
        {
            var modules = new BridaZaModuleCollection();
            // Add throws on a repeated code and version, so adding every definition without an
            // error also shows there are no duplicates. The result is 10 modules, and the KORP
            // module lists only the KORP document.
            foreach (var module in new DataGovModuleDefinitions().GetAvaliableModules())
                modules.Add(module);
            var korp = (IBridaZaModuleDocument)modules.First(x => x.Code == "KORP");
            Assert.Equal(new[] { DocumentType.KORP }, korp.Documents);
            Assert.Equal(10, modules.Count);
        }
    }
}
