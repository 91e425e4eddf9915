/*
 * Checks DocumentType lookups: study and therapy types converting into each other, group
 * membership and which groups are enabled, lookup by stored code with its table and display name,
 * and the document types that licence modules unlock.
 */
using System.Linq;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.General.Licenses;
using Xunit;

namespace BridaZa.Tests.Stuff
{
    public class DocumentTypeTests
    {
        [Fact]
        public void StudyAndTherapyConvertIntoEachOtherKeepingTheKind()
        {
            // Each study maps to one therapy programme and back: KORP with PTRP, KOLD with PTLD,
            // and KOGS with KTGS.
            Assert.Equal(DocumentType.KORP, DocumentType.ConvertToStudy(DocumentType.PTRP));
            Assert.Equal(DocumentType.PTLD, DocumentTypes.ConvertToTherapy(DocumentType.KOLD));
            Assert.Equal(DocumentType.KOGS, DocumentType.ConvertToStudy(DocumentType.KTGS));
        }

        [Fact]
        public void GroupIsTheLowBitsOfTheType()
        {
            Assert.True(DocumentType.IsInGroup(DocumentType.PTSF, DocumentTypeGroup.TherapyProgram));
            Assert.False(DocumentType.IsInGroup(DocumentType.KOSF, DocumentTypeGroup.TherapyProgram));
            Assert.Equal(DocumentTypeGroup.Orzeczenia, DocumentType.OPOKS.Group);
            // The therapy group lists its four programmes in exactly this order.
            Assert.Equal(new[] { "PTRP", "PTLD", "PTGS", "PTSF" },
                DocumentTypes.GetDocumentTypes(DocumentTypeGroup.TherapyProgram).Select(x => x.Code));
            Assert.True(DocumentTypeGroup.IsEnabled(DocumentTypeGroup.Orzeczenia));
            Assert.False(DocumentTypeGroup.IsEnabled(DocumentTypeGroup.TLOKOMETRIA));
        }

        [Fact]
        public void StoredCodeFindsTheNamedTypeAndItsTable()
        {
            var note = DocumentType.GetDocumentType("NOTE");
            Assert.Same(DocumentType.NOTE, note);
            Assert.Equal("document", note.TableName);
            Assert.True(note.CanCreateInEmployeeTree);
            // The stored code KOJD_AFA, written with an underscore, finds a type kept in the
            // badanie table whose name uses a hyphen.
            Assert.Equal("badanie", DocumentType.GetDocumentType("KOJD_AFA").TableName);
            Assert.Equal("KOJD-AFA", DocumentType.GetName(DocumentType.KOJDAFA));
            Assert.Null(DocumentType.GetDocumentType("XYZ"));
            // An unknown code gives null from GetDocumentType but Nieokreslony from
            // ConvertStrCodeToEnum.
            Assert.Equal(DocumentType.Nieokreslony, DocumentTypes.ConvertStrCodeToEnum("XYZ"));
            // A combined flag value that matches no single type has no code, so it converts to an
            // empty string.
            Assert.Equal("", DocumentTypes.ConvertEnumToStrCode(DocumentType.KORP | DocumentType.CardType));
        }

        [Fact]
        public void LicenceModulesUnlockTheirDocumentTypes()
        {
            // The KOZE study is unlocked by two licence modules, KOZE and PAK2, in that order.
            Assert.Equal(new[] { "KOZE", "PAK2" },
                LicenseModuleCode.GetLicenseModuleCode(DocumentType.ConvertToStudy(DocumentType.KOZE)).Select(x => x.Code));
            Assert.True(LicenseModuleCode.HasDocumentType(LicenseModuleCode.KORP, DocumentTypes.ConvertToTherapy(DocumentType.KORP)));
        }
    }
}
