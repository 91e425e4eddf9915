/*
 * Reads the KOZE sphere definitions the way the study does, and checks which sphere types each age
 * group's initial assessment shows and that each level holds five attempts. It also traces how
 * ResultAnalyse picks a study status from the lists of spheres added to it.
 */
using System.Linq;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.StudyKOZE.Cards.CardOW;
using BridaZa.Stuff.General.Documents;
using DalbeBex.Common.Xml;
using KDocuments.BridaZa.Schema.DocumentElements;
using Xunit;

namespace BridaZa.Tests.Documents
{
    public class KozeAnalysisTests
    {
        [Fact]
        public void KozeSphereDefinitionsGiveEachAgeGroupOfTheInitialAssessmentItsSpheres()
        {
            // Read as the study reads them (its age file holds WPF converters and can't load here).
            var spheres = DocumentVersions.GetSphereKeys(DocumentType.KOZE).Select(key =>
            {
                // This overload takes no type argument, unlike the KOJR test's call.
                using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(DocumentType.KOZE, key, -2, null)))
                    return XmlSerialize.Load<Sphere>(stream);
            }).ToList();
            // Shown gives the sorted, comma-joined types of the spheres that have a level for the
            // age. "H/I" is a single sphere type.
            string Shown(string age) => string.Join(",", spheres.Where(s => s.Levels.Any(l => l.Age == age)).Select(s => s.Type).OrderBy(t => t));
            Assert.Equal("A,C,D,E,F,H/I,J", Shown("KOZE_1"));
            Assert.Equal("A,C,D,E,F,H/I,J", Shown("KOZE_2"));
            Assert.Equal("A,B,C,D,E,F,G,H,I,J", Shown("KOZE_3"));
            // Group 4 is shown with group 3's levels (KOZE-OW3); the analysis reads five attempts a level.
            Assert.Equal("", Shown("KOZE_4"));
            Assert.All(spheres.SelectMany(s => s.Levels), l => Assert.Equal(5, l.Tests.Count));
        }

        [Fact]
        public void StudyStateFollowsTheSpheresOfTheInitialAssessment()
        {
            var r = new ResultAnalyse();
            // An analysis with no spheres at all asks for the primary card.
            Assert.Equal(ResultStatusEnum.NeedCreatePrimaryCard, r.Status);
            r.SphereEmpty.Add(new ResultAnalyseElement("A", null));
            Assert.Equal(ResultStatusEnum.EmptyCard, r.Status);
            r.SphereEndStudy.Add(new ResultAnalyseElement("C", null));
            // Each list added outranks the ones before it. A finished sphere turns an empty card
            // into Done.
            Assert.Equal(ResultStatusEnum.Done, r.Status);
            r.SphereNextStep.Add(new ResultAnalyseElement("D", null));
            Assert.Equal(ResultStatusEnum.NeedExtendedCard, r.Status);
            r.SphereNotComplete.Add(new ResultAnalyseElement("E", null));
            // An incomplete sphere wins over the spheres that need the next step, the finished
            // ones and the empty ones.
            Assert.Equal(ResultStatusEnum.NeedCompleteSphere, r.Status);
        }
    }
}
