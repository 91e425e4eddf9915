/*
 * Checks how a therapy plan is kept in the study's tables. PrepareDataToSaveInBase writes the
 * plan's XML, compressed, into a karta_plan_terapii_schemat row tied to the given karta_main id,
 * plus one karta_plan_terapii result row per form in use, keyed by the form's index. Reading the
 * stored XML back restores the forms. Later saves over the same tables, after AcceptChanges,
 * delete the rows of forms taken out of use and add fresh ones for forms taken back.
 */
using System.IO;
using System.Linq;
using System.Text;
using BridaZa.DataGov.PlanTerapii.Structure;
using BridaZa.Documents;
using CSharpClasses.Common;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    public class TherapyPlanStorageTests
    {
        /// <summary>
        /// One goal, one attempt, one skill with three forms; forms a and c are in use, b is not.
        /// </summary>
        private const string PlanXml =
            @"<PlanTerapii typBadania=""PTSF"">
                <CelOgolny Id=""1"" Title=""SF.Słuch fonemowy"">
                  <CelSzczegolowy Id=""1"" IdCat=""1"" IdAge=""RZ_3_4"">
                    <Proba Id=""0"" Attempt=""SF1"">
                      <Umiejetnosc Id=""1"" Description=""u"">
                        <Forma Id=""1"" Cwiczenie=""a"" IsUsed=""true"" /><Forma Id=""2"" Cwiczenie=""b"" /><Forma Id=""3"" Cwiczenie=""c"" IsUsed=""true"" />
                      </Umiejetnosc>
                    </Proba>
                  </CelSzczegolowy>
                </CelOgolny>
              </PlanTerapii>";

        [Fact]
        public void PlanIsStoredCompressedWithOneResultRowPerUsedFormAndReadBack()
        {
            var plan = PlanTerapii.CreatePlanTerapii(new MemoryStream(Encoding.UTF8.GetBytes(PlanXml)));
            // Forms get indexes 0, 1 and 2 in document order; those indexes become Id_incResult.
            var forms = plan.CeleOgolne[0].CeleSzczegolowe[0].Proba[0].Umiejetnosci[0].FormyCwiczen;
            // Only the third form (index 2) gets a mark, so the two stored rows differ in Wynik.
            forms[2].Wynik = '+';
            var data = new badanieDataSet();

            Assert.True(PlanTerapii.PrepareDataToSaveInBase(plan, data.karta_plan_terapii_schemat, data.karta_plan_terapii, 7));

            var schema = data.karta_plan_terapii_schemat.Single();
            Assert.Equal(7, schema.Id_kartyMain);
            Assert.Contains("<PlanTerapii", schema.Xml.Decompress());
            // Form b (index 1) is not in use, so it gets no row. Wynik is trimmed of '\0' because
            // the unmarked form a stores no character.
            Assert.Equal(new[] { (0, ""), (2, "+") }, data.karta_plan_terapii.Select(x => (x.Id_incResult, x.Wynik.Trim('\0'))));

            var read = PlanTerapii.CreatePlanTerapii(schema.Xml);
            var readForms = read.CeleOgolne[0].CeleSzczegolowe[0].Proba[0].Umiejetnosci[0].FormyCwiczen;
            Assert.Equal(new[] { "a", "b", "c" }, readForms.Select(x => x.Cwiczenie));
            Assert.Equal(new[] { 0, 1, 2 }, readForms.Select(x => x.IdIncResult));
            // IsUsed comes back as written, including b's implicit false.
            Assert.Equal(new[] { true, false, true }, readForms.Select(x => x.IsUsed));
        }

        [Fact]
        public void FormTakenOutOfUseLosesItsResultRowAtTheNextSave()
        {
            var plan = PlanTerapii.CreatePlanTerapii(new MemoryStream(Encoding.UTF8.GetBytes(PlanXml)));
            var data = new badanieDataSet();
            PlanTerapii.PrepareDataToSaveInBase(plan, data.karta_plan_terapii_schemat, data.karta_plan_terapii, 7);
            // AcceptChanges makes the rows count as stored. Without it, the next save would remove
            // form a's Added row outright, not mark it Deleted.
            data.AcceptChanges();

            plan.CeleOgolne[0].CeleSzczegolowe[0].Proba[0].Umiejetnosci[0].FormyCwiczen[0].IsUsed = false;
            PlanTerapii.PrepareDataToSaveInBase(plan, data.karta_plan_terapii_schemat, data.karta_plan_terapii, 7);

            // Deleted rows stay in the table until accepted, so they are filtered out here.
            Assert.Equal(new[] { 2 }, data.karta_plan_terapii.Where(x => x.RowState != System.Data.DataRowState.Deleted).Select(x => x.Id_incResult));
        }

        [Fact]
        public void FormTakenBackIntoUseAfterItsRowWasDeletedIsSavedWithANewRow()
        {
            var plan = PlanTerapii.CreatePlanTerapii(new MemoryStream(Encoding.UTF8.GetBytes(PlanXml)));
            var form = plan.CeleOgolne[0].CeleSzczegolowe[0].Proba[0].Umiejetnosci[0].FormyCwiczen[0];
            var data = new badanieDataSet();
            PlanTerapii.PrepareDataToSaveInBase(plan, data.karta_plan_terapii_schemat, data.karta_plan_terapii, 7);
            data.AcceptChanges();
            form.IsUsed = false;
            PlanTerapii.PrepareDataToSaveInBase(plan, data.karta_plan_terapii_schemat, data.karta_plan_terapii, 7);

            form.IsUsed = true;
            Assert.True(PlanTerapii.PrepareDataToSaveInBase(plan, data.karta_plan_terapii_schemat, data.karta_plan_terapii, 7));

            // The old row is still Deleted, so the form gets a new Added row, not the deleted one
            // revived. It keeps its index 0.
            Assert.Equal(System.Data.DataRowState.Added, form.DataResultRow.RowState);
            Assert.Equal(0, form.DataResultRow.Id_incResult);
        }

        // A stored plan merged with a newer template takes the template's texts in every goal.
        [Fact]
        public void NewerTemplateUpdatesEveryMatchingGoalOnMerge()
        {
            PlanTerapii Plan(int version, string text)
            {
                // Goal ids repeat across the two general goals (1 under A and 1 under B), so each
                // goal has to be matched within its own general goal.
                string Goal(int id) => $@"<CelSzczegolowy Id=""{id}"" IdCat=""1"" IdAge=""RZ_3_4""><Proba Id=""0"" Attempt=""SF1"" Description=""{text}"" /></CelSzczegolowy>";
                var plan = PlanTerapii.CreatePlanTerapii(new MemoryStream(Encoding.UTF8.GetBytes(
                    $@"<PlanTerapii typBadania=""PTSF""><CelOgolny Id=""1"" Title=""A"">{Goal(1)}{Goal(2)}</CelOgolny><CelOgolny Id=""2"" Title=""B"">{Goal(1)}</CelOgolny></PlanTerapii>")));
                var data = new badanieDataSet();
                PlanTerapii.PrepareDataToSaveInBase(plan, data.karta_plan_terapii_schemat, data.karta_plan_terapii, 7);
                // The schema row exists only after the save, so the version is set afterwards;
                // stored 1 and template 2.
                plan.PlanTerapiiSchemaRow.Version = version;
                return plan;
            }

            var stored = Plan(1, "old");
            Assert.True(stored.Merge(Plan(2, "new")));
            Assert.All(stored.CeleOgolne.SelectMany(x => x.CeleSzczegolowe).SelectMany(x => x.Proba), x => Assert.Equal("new", x.Description));
        }
    }
}
