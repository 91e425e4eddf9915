using System.Linq;
using System.Xml.Linq;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.DataGov.KORP.Version;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.ElementySystemu.XMLDictionary;
using BridaZa.Stuff.General.Documents;
using DalbeBex.Common.Xml;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    // The older KORP study (stored below version 5) hands its cards A/C, karta_korp_ac rows over the
    // DefinicjeSferKartKORP_ABC spheres, to the programme made from it (PTRP) by this rule.
    public class KorpOlderProgrammeTests
    {
        private static KorpAbility Ability(char sphere, string age)
        {
            using (var stream = DocumentVersions.StreamFromResource("Resources/DefinicjeKart/DefinicjeSferKartKORP_ABC/" + new XMLDictionary().GetKorpXmlFilename(sphere, -1), typeof(KorpSfera)))
                return XmlSerialize.Load<KorpSfera>(stream).GetAbility(age);
        }

        // A sphere below four "+" gives its attempts not passed, one card per sphere, age and category, each
        // with its goal in the shipped programme; an achieved sphere (on card A or the later card C) gives none.
        [Fact]
        public void OlderStudysFailedAttemptsBecomeTherapyCardsWithTheirGoals()
        {
            var table = new badanieDataSet().karta_korp_ac;
            var cardA = table.DefaultView.AddNew();
            foreach (var (sphere, marks) in new[] { ('A', "++--+-"), ('B', "+++++-") })
            {
                cardA[sphere + "_age"] = "RZ_5";
                for (int i = 0; i < 6; i++)
                    cardA[sphere.ToString() + (i + 1)] = marks[i].ToString();
            }
            cardA.EndEdit();
            var cardC = table.DefaultView.AddNew();
            cardC["A_age"] = "RZ_4";
            for (int i = 0; i < 6; i++)
                cardC["A" + (i + 1)] = "++-+++"[i].ToString();
            cardC.EndEdit();

            var cards = BadanieKORPAnalysis.ResultsForTherapyProgram(new[] { cardA, cardC }, Ability).CardSpecyfications;
            Assert.Equal(new[] { ("A", "RZ_5", "A3"), ("A", "RZ_5", "A4"), ("A", "RZ_5", "A6") },
                cards.SelectMany(x => x.Attempts.Select(a => (x.SphereType, x.CodeAge, a))));
            XElement programme;
            using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForTherapyFile(DocumentType.PTRP, -1), typeof(DocumentVersions)))
                programme = XDocument.Load(stream).Root;
            Assert.All(cards, card => Assert.Contains(programme.Elements("CelOgolny")
                .Where(x => ((string)x.Attribute("Title")).StartsWith(card.SphereType + "."))
                .Elements("CelSzczegolowy"), goal => (string)goal.Attribute("IdAge") == card.CodeAge && (int)goal.Attribute("IdCat") == card.IdCategory
                    && goal.Elements("Proba").Any(x => card.Attempts.Contains((string)x.Attribute("Attempt")))));
        }
    }
}
