/*
 * Builds the therapy program for one study type on top of the shared base class, adding a second
 * age level tagged "MSC_2". Before base preparation, each detailed goal whose age id ends in a
 * digit is cloned under that tag. AddNextAge loads a versioned therapy resource, which gets the
 * same cloning. It then keeps only "MSC_2" cards and merges the loaded general goals into the
 * current document by sphere.
 */
using DalbeBex.Common.Xml;

using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.DocumentTherapy;

using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Study.TherapyProgramAC;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.DataGov.TherapyProgram.Structure;
using BridaZa.DataGov.KOGS.Parts;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;

using System.IO;
using System.Linq;

namespace BridaZa.DataGov
{
    public class TherapyProgramKOGS : TherapyProgramForAC
    {
        public TherapyProgramKOGS(MainWindow mainWindow,
            DocumentOpenMode OpenInReadOnly = DocumentOpenMode.ReadWrite,
            int? idBadania = null,
            BadanieViewModel parentViewModel = null) : base(mainWindow, OpenInReadOnly, idBadania, parentViewModel)
        {
        }

        public override DocumentType TypBadania => DocumentType.PTGS;

        public override string PrefixForAllXMLResourceDocument()
        {
            return EnumKOGSStudyType.Group.ToString();
        }

        internal override void PrepareTherapyProgramFromStudy(BadanieViewModel parentViewModel)
        {
            // Cloning runs first so the base preparation already sees the added "MSC_2" goals.
            DuplicateTherapyForNextAge(DocumentSchemaManager);
            base.PrepareTherapyProgramFromStudy(parentViewModel);
        }

        private void DuplicateTherapyForNextAge(DocumentSchemaManager document)
        {
            // If any goal already carries "MSC_2", nothing is cloned, so repeated calls add no
            // duplicates.
            if (document?.Therapy == null ||
                document.Therapy.CeleOgolne.Any(x => x.CeleSzczegolowe.Any(y => y.IdAge == "MSC_2")))
            {
                return;
            }
            foreach (TherapyProgramCelOgolny celOgolny in document.Therapy.CeleOgolne)
            {
                // ToList takes a snapshot, so clones added to the same collection are not
                // enumerated again.
                foreach (TherapyProgramCelSzczegolowy celSzczegolowy in celOgolny.CeleSzczegolowe.ToList())
                {
                    // A goal is cloned only if the last character of IdAge is a digit; for
                    // example, "X_1" ends in '1' and gets an "MSC_2" copy. IdAge must be non-empty
                    // here.
                    if (int.TryParse(celSzczegolowy.IdAge[celSzczegolowy.IdAge.Length - 1].ToString(), out int intAge))
                    {
                        TherapyProgramCelSzczegolowy celSzczegolowyNow = celSzczegolowy.Clone();
                        celSzczegolowyNow.IdAge = "MSC_2";
                        celOgolny.CeleSzczegolowe.Add(celSzczegolowyNow);
                    }
                }
            }
        }

        internal void AddNextAge(TherapyCardsList therapies, int version)
        {
            DocumentSchemaManager newDoc = LoadNewData(version);
            if (newDoc.Therapy == null)
            {
                return;
            }

            // The loop runs backwards so each removal does not shift entries not yet visited; only
            // cards with CodeAge "MSC_2" remain.
            for (int i = therapies.CardSpecyfications.Count - 1; i >= 0; i--)
            {
                if (therapies.CardSpecyfications[i].CodeAge != "MSC_2")
                {
                    therapies.CardSpecyfications.Remove(therapies.CardSpecyfications[i]);
                }
            }

            FindAndPreparePersonalDefaultTherapy(newDoc, therapies);

            // The loop runs backwards because unmatched general goals are removed from newDoc
            // inside it.
            for (int i = newDoc.Therapy.CeleOgolne.Count - 1; i >= 0; i--)
            {
                TherapyProgramCelOgolny celOgolnyNew = newDoc.Therapy.CeleOgolne[i];
                // The first existing general goal with the same SphereType receives the merge.
                TherapyProgramCelOgolny celOgolny = DocumentSchemaManager.Therapy.CeleOgolne.FirstOrDefault(x => x.SphereType == celOgolnyNew.SphereType);
                if (celOgolny != null)
                {
                    celOgolny.Merge(celOgolnyNew, false);
                }
                else
                {
                    // An unmatched goal is moved whole, leaving newDoc and joining the current
                    // document.
                    newDoc.Therapy.CeleOgolne.Remove(celOgolnyNew);
                    DocumentSchemaManager.Therapy.CeleOgolne.Add(celOgolnyNew);
                }
            }
            ResultsForTherapyProgram = therapies;
            CreateDedicatedCard();
            KartaTerapiiPostepTerapii.Dokument = null;
            ShowKartaBadania(KartaTerapiiPostepTerapii);
        }

        private DocumentSchemaManager LoadNewData(int version)
        {
            DocumentSchemaManager doc = new DocumentSchemaManager(this);
            // The resource path comes from the document type and version, and the stream is
            // disposed right after deserialising.
            using (Stream stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForTherapyFile(TypBadania, version), GetType()))
            {
                doc.Therapy = XmlSerialize.Load<Therapy>(stream);
            }
            // The loaded document gets the same "MSC_2" clones before merging.
            DuplicateTherapyForNextAge(doc);
            return doc;
        }
    }
}
