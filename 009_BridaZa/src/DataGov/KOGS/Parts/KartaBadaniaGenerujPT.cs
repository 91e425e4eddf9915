using BridaZa.DataGov.General;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.KOGS.Parts
{
    /// <summary>
    /// The card that creates the KOGS therapy programme (PTGS) from the study's results.
    /// </summary>
    public class KartaBadaniaGenerujPT : KartaBadaniaGenerujTherapyProgram
    {
        public KartaBadaniaGenerujPT(BadanieViewModel badanie, DocumentType createTypeBadanie)
            : base(badanie, createTypeBadanie, "txtKOGSDocumentTherapyProgramTitle")
        {
        }
    }
}
