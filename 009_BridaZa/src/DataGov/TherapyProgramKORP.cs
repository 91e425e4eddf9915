/*
 * Defines a therapy program document that differs from its base only by reporting PTRP as its
 * document type, passing construction straight to the base.
 */
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov
{
    public class TherapyProgramKORP : BridaZa.DataGov.General.Study.TherapyProgramAC.TherapyProgramForAC
    {
        public TherapyProgramKORP(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = 0, int? idBadania = null,
             BadanieViewModel parentViewModel = null) : base(mainWindow, OpenInReadOnly, idBadania, parentViewModel)
        {
        }

        public override DocumentType TypBadania
        {
            get { return DocumentType.PTRP; }
        }
    }
}
