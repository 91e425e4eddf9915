using BridaZa.DataGov.General;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.KOGS.Parts
{
    /// <summary>
    /// The card that creates, from a KOGS study, the school-readiness information (the KTGS study
    /// with the MEN-I/74 form) filled in from its results.
    /// </summary>
    public class KartaBadaniaGenerujMEN : KartaBadaniaGenerujTherapyProgram
    {
        public KartaBadaniaGenerujMEN(BadanieViewModel badanie)
            : base(badanie, DocumentType.KTGS, "txtKOGSDocumentMENTitle")
        {
        }
    }
}
