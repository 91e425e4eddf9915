using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using BridaZa.DataGov.KORP.Structure;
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
            for (int i = 0; i < marks.Length; i++)
                row[i + 1] = marks[i];
            table.Rows.Add(row);
            return table.DefaultView[0];
        }

        private static int Result(KorpAbility ability, DataRowView row)
        {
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
                Assert.Equal(13, sfera.Ability.Count);
                Assert.All(sfera.Ability, x => Assert.Equal(6, x.Attempts.Count));
            }
        }

        [Fact]
        public void SphereResultCountsPassedAttemptsOfTheAgeLevel()
        {
            var ability = LoadSphere('C').GetAbility("RZ_4");
            Assert.Equal("RZ_4", ability.Age);
            Assert.Equal(4, Result(ability, Row('C', "RZ_4", "+", "+", "-", "+", "+", "-")));
            Assert.True(ability.GetResultPositiveAt(1));
            Assert.False(ability.GetResultPositiveAt(3));
        }

        [Fact]
        public void SphereResultTellsMissingMarksApart()
        {
            var ability = LoadSphere('C').GetAbility("MSC_6_8");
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
                var rows = root.Element("PRE-" + sphere).Elements("row").ToList();
                Assert.Equal(13, rows.Count);
                Assert.All(rows, row => Assert.NotNull(sfera.GetAbility(row.Attribute("age").Value).GetAttempt(row.Attribute("attempt").Value)));
            }
        }

        [Fact]
        public void StudyModulesRegisterOnceEachWithTheirDocuments()
        {
            var modules = new BridaZaModuleCollection();
            foreach (var module in new DataGovModuleDefinitions().GetAvaliableModules())
                modules.Add(module);
            var korp = (IBridaZaModuleDocument)modules.First(x => x.Code == "KORP");
            Assert.Equal(new[] { DocumentType.KORP }, korp.Documents);
            Assert.Equal(10, modules.Count);
        }
    }
}
