/*
 * Checks how DocumentVersions finds the KOJR sphere definitions in embedded resources, and that an
 * older stored version falls back to the current files.
 */
using System.Linq;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using BridaZa.Stuff.General.Documents;
using DalbeBex.Common.Xml;
using Xunit;

namespace BridaZa.Tests.Documents
{
    public class DocumentVersionsTests
    {
        [Fact]
        public void KojrReadsOneSphereDefinitionPerCardFromTheProgramsResources()
        {
            // KOJR has five spheres, keyed A to E in this order.
            var keys = DocumentVersions.GetSphereKeys(DocumentType.KOJR).ToList();
            Assert.Equal(new[] { "A", "B", "C", "D", "E" }, keys);

            // Version -2 is the one the tests treat as current. Each file must deserialize to a
            // Sphere whose Type equals its key.
            foreach (string key in keys)
                using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(DocumentType.KOJR, key, -2, null), typeof(DocumentVersions)))
                    Assert.Equal(key, XmlSerialize.Load<Sphere>(stream).Type);
        }

        [Fact]
        public void StoredVersionWithoutItsOwnDefinitionsUsesTheCurrentOnes()
        {
            // Stored version 3 resolves to the same resource path as the current one.
            Assert.Equal(DocumentVersions.GetPathForSphereFile(DocumentType.KOJR, "A", -2, null),
                DocumentVersions.GetPathForSphereFile(DocumentType.KOJR, "A", 3, null));
        }
    }
}
