/*
 * Loads a small KOJR sphere definition from XML and checks two things: that answers saved through
 * GetResults come back through SetResults into a fresh copy, and how AnalyzeResult rates a region
 * from its behaviors' marks.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using BridaZa.Documents.Studies.StudyKOJR.Cards.CardP;
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using DalbeBex.Common.Xml;
using Xunit;

namespace BridaZa.Tests.Documents
{
    public class KojrSphereTests
    {
        /// <summary>
        /// One region holds two Normal behaviors (B2 has an extra field) and one Abnormal behavior,
        /// B3.
        /// </summary>
        private const string Definition =
            "<Sphere Id=\"S1\" Type=\"A\" Title=\"Sfera A\" TitleShort=\"A\">" +
            "<Region Id=\"R1\" Title=\"Obszar 1\">" +
            "<Behavior Id=\"B1\" Title=\"patrzy\" Type=\"Normal\" />" +
            "<Behavior Id=\"B2\" Title=\"słucha\" Type=\"Normal\" ExtraField=\"true\" />" +
            "<Behavior Id=\"B3\" Title=\"unika\" Type=\"Abnormal\" />" +
            "</Region></Sphere>";

        /// <summary>
        /// Every call deserializes a fresh Sphere, so tests share no state.
        /// </summary>
        private static Sphere Load() => XmlSerialize.Load<Sphere>(new MemoryStream(Encoding.UTF8.GetBytes(Definition)));

        [Fact]
        public void AnswersSavedFromOneSphereComeBackInAFreshLoad()
        {
            var sphere = Load();
            sphere.Comments = "uwagi";
            sphere.Regions[0].Behaviors[0].ResultValue = '+';
            sphere.Regions[0].Behaviors[1].ExtraFieldValue = "czasem";
            var saved = new Dictionary<string, string>();
            // The second load gets the answers only through this dictionary.
            sphere.GetResults(saved);

            var again = Load();
            again.SetResults(saved);

            Assert.Equal("uwagi", again.Comments);
            Assert.Equal('+', again.Regions[0].Behaviors[0].ResultValue);
            Assert.Equal("czasem", again.Regions[0].Behaviors[1].ExtraFieldValue);
        }

        [Fact]
        public void RegionIsCorrectOnlyWhenEveryNormalBehaviorIsPlusOrD()
        {
            var region = Load().Regions[0];
            region.Behaviors[0].ResultValue = '+';
            region.AnalyzeResult();
            // B2 has no mark yet, so the region is neither positive nor negative.
            Assert.False(region.IsResultPositive);
            Assert.False(region.IsResultNegative);

            region.Behaviors[1].ResultValue = 'D';
            region.AnalyzeResult();
            // With B1 '+' and B2 'D', every Normal behavior passes. B3, the Abnormal one, is not
            // needed.
            Assert.True(region.IsResultPositive);

            region.Behaviors[1].ResultValue = '-';
            region.AnalyzeResult();
            // A single '-' on a Normal behavior makes the region negative.
            Assert.True(region.IsResultNegative);
            string text = "";
            region.GetSummary(SummaryFieldTypeEnum.IncorrectRegionsWithCorrectBehaviors, ref text);
            // The summary lists the incorrect region's title, then its passing behavior B1
            // "patrzy". B2, now '-', is left out.
            Assert.Equal("\nObszar 1\n- patrzy", text);
        }
    }
}
