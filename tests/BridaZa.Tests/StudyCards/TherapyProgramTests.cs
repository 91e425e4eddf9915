using System.IO;
using System.Linq;
using System.Text;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;
using System.Xml.Linq;
using DalbeBex.Common.Xml;
using KDocuments.BridaZa.Schema.DocumentElements;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    // The programme's own tree (TherapyProgramCelSzczegolowy holds a WPF Visibility) can't load
    // here; what a study hands to a new programme, its failed attempts as therapy cards, can.
    public class TherapyProgramTests
    {
        private const string SphereXml =
            @"<Sphere Type=""G"" Title=""Głoski"">
                <Level Age=""MSC_1"">
                  <Test Id=""1"" IdCategory=""0"" /><Test Id=""2"" IdCategory=""1"" /><Test Id=""3"" IdCategory=""1"" />
                </Level>
                <Level Age=""MSC_4""><Test Id=""4"" IdCategory=""1"" /></Level>
              </Sphere>";

        [Fact]
        public void ProgrammeDefinitionsAreFoundWhereTheProgrammesReadThemAndNameTheirType()
        {
            foreach (string code in new[] { "PTSF", "PTRP", "PTGS", "PTLD" })
            {
                using var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForTherapyFile(DocumentType.GetDocumentType(code), -2), typeof(DocumentVersions));
                var root = XDocument.Load(stream).Root;
                Assert.Equal("TherapyProgram", root.Name.LocalName);
                Assert.Equal(code, (string)root.Attribute("typBadania"));
                Assert.All(root.Elements("CelOgolny"), x => Assert.Contains(".", (string)x.Attribute("Title")));
            }
        }

        // A study's generator card makes the programme of its type; the settings' editor opens a shipped
        // programme (typBadania: the programme's code) with the ages of the programme's study.
        [Fact]
        public void ShippedProgrammeIsTheStudysAndOpensWithTheStudysAges()
        {
            foreach (var study in new[] { DocumentType.KORP, DocumentType.KOLD, DocumentType.KOSF, DocumentType.KOGS })
            {
                var programme = DocumentTypes.ConvertToTherapy(study);
                using var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForTherapyFile(programme, -1), typeof(DocumentVersions));
                var typBadania = DocumentType.GetDocumentType((string)XDocument.Load(stream).Root.Attribute("typBadania"));
                Assert.Equal(programme, typBadania);
                Assert.Equal(study, DocumentType.ConvertToStudy(typBadania));
                using var ages = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForAgeFile(DocumentType.ConvertToStudy(typBadania), -1), typeof(DocumentVersions));
                Assert.NotEmpty(XDocument.Load(ages).Root.Elements("Age"));
            }
        }

        // A programme reads its study's spheres under its variant's prefix (PTLD: the phone system, as
        // TherapyProgramKOLD gives it); KOLD has no files of its own for it, KOGS has its groups' files.
        [Fact]
        public void ProgrammeReadsItsStudysSpheresUnderItsVariant()
        {
            foreach (string key in DocumentVersions.GetSphereKeys(DocumentType.KOLD))
                using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(DocumentType.KOLD, key, -2, nameof(BridaZa.MainContentGov.Ustawienia.Settings.Definition.EnumPhoneSystem.IPA)), typeof(DocumentVersions)))
                    Assert.Equal(key, (string)XDocument.Load(stream).Root.Attribute("Type"));
            Assert.EndsWith("/GroupSphere_A.xml", DocumentVersions.GetPathForSphereFile(DocumentType.KOGS, "A", -2, "Group"));
        }

        [Fact]
        public void StudyAttemptsBecomeOneTherapyCardPerSphereAgeAndCategory()
        {
            var sphere = XmlSerialize.Load<Sphere>(new MemoryStream(Encoding.UTF8.GetBytes(SphereXml)));
            var list = new TherapyCardsList();
            foreach (var test in sphere.Levels.SelectMany(x => x.Tests))
                list.AddTest(test);
            list.AddTest(sphere.Levels[0].Tests[2]);

            Assert.Equal(new[] { ("MSC_1", 0), ("MSC_1", 1), ("MSC_4", 1) },
                list.CardSpecyfications.Select(x => (x.CodeAge, x.IdCategory)));
            Assert.All(list.CardSpecyfications, x => Assert.Equal("G", x.SphereType));
            Assert.Equal(new[] { "G2", "G3" }, list.CardSpecyfications[1].Attempts);
        }
    }
}
