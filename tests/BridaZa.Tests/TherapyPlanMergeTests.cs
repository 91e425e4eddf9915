/*
 * Builds one-goal PlanTerapii documents from inline XML and checks how Merge copies a template's
 * skills into attempts. An attempt with no skills takes the template's skills. A goal merged with
 * canUpdate reports the update, and every attempt with a matching template attempt gains the new
 * skill.
 */
using System.IO;
using System.Linq;
using System.Text;
using BridaZa.DataGov.PlanTerapii.Structure;
using Xunit;

namespace BridaZa.Tests
{
    public class TherapyPlanMergeTests
    {
        /// <summary>
        /// Wraps the given Proba elements in a PTSF plan with one general goal and one specific
        /// goal at RZ_3_4, and returns that specific goal.
        /// </summary>
        private static PlanTerapiiCelSzczegolowy Goal(string attempts) =>
            PlanTerapii.CreatePlanTerapii(new MemoryStream(Encoding.UTF8.GetBytes(
                @"<PlanTerapii typBadania=""PTSF""><CelOgolny Id=""1"" Title=""SF""><CelSzczegolowy Id=""1"" IdCat=""1"" IdAge=""RZ_3_4"">"
                + attempts + "</CelSzczegolowy></CelOgolny></PlanTerapii>"))).CeleOgolne[0].CeleSzczegolowe[0];

        [Fact]
        public void AttemptWithNoSkillsTakesTheTemplatesSkill()
        {
            var attempt = Goal(@"<Proba Id=""0"" Attempt=""SF1"" />").Proba[0];
            var template = Goal(@"<Proba Id=""0"" Attempt=""SF1""><Umiejetnosc Id=""1"" Description=""u"" /></Proba>").Proba[0];

            attempt.Merge(template);

            Assert.Equal(new[] { "u" }, attempt.Umiejetnosci.Select(x => x.Description));
        }

        [Fact]
        public void EveryMatchingAttemptTakesTheTemplatesNewSkillWhenAnUpdateWasFound()
        {
            var goal = Goal(@"<Proba Id=""0"" Attempt=""SF1""><Umiejetnosc Id=""1"" Description=""u"" /></Proba>"
                + @"<Proba Id=""1"" Attempt=""SF2""><Umiejetnosc Id=""1"" Description=""u"" /></Proba>");
            var template = Goal(@"<Proba Id=""0"" Attempt=""SF1""><Umiejetnosc Id=""1"" Description=""u"" /><Umiejetnosc Id=""2"" Description=""v"" /></Proba>"
                + @"<Proba Id=""1"" Attempt=""SF2"" Description=""new""><Umiejetnosc Id=""1"" Description=""u"" /><Umiejetnosc Id=""2"" Description=""v"" /></Proba>");

            // Merge returns true here, reporting that the template held an update.
            Assert.True(goal.Merge(template, canUpdate: true));

            // Both attempts end with skills 1 and 2; the ids are sorted because the merge's order
            // is not asserted.
            Assert.All(goal.Proba, p => Assert.Equal(new[] { "1", "2" }, p.Umiejetnosci.Select(x => x.Id).OrderBy(x => x)));
        }
    }
}
