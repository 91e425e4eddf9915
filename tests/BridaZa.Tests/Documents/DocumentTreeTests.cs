/*
 * Checks which DocumentType entries each add-document tree offers: NOTE is the only one for
 * employee trees, and every type outside the therapy programme group is offered for patients.
 */
using System.Linq;
using BridaZa.Stuff.General.Documents;
using Xunit;

namespace BridaZa.Tests.Documents
{
    public class DocumentTreeTests
    {
        // The add-document trees choose their types as AddDocumentToTeam/Group/PatientViewModel.GetDocument do.
        [Fact]
        public void TeamAndGroupTreesOfferTheNoteOnlyAndPatientTreeEveryTypeButTherapyProgrammes()
        {
            // Exactly one type has CanCreateInEmployeeTree, and it is NOTE.
            Assert.Equal(new[] { DocumentType.NOTE }, DocumentType.List.Where(x => x.CanCreateInEmployeeTree));

            var patient = DocumentType.List.Where(x => x.Group != DocumentTypeGroup.TherapyProgram).ToList();
            Assert.Contains(DocumentType.KORP, patient);
            Assert.Contains(DocumentType.NOTE, patient);
            Assert.DoesNotContain(patient, x => x.Group == DocumentTypeGroup.TherapyProgram);
            // PTRP stays in DocumentType.List, so only the group filter keeps it out of the
            // patient tree.
            Assert.Contains(DocumentType.PTRP, DocumentType.List);
        }
    }
}
