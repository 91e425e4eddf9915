/*
 * Defines a therapy program of document type PTSF that copies results from its parent study before
 * the base preparation runs.
 */
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov
{
    public class TherapyProgramKOSF : BridaZa.DataGov.General.Study.TherapyProgramAC.TherapyProgramForAC
    {
        public TherapyProgramKOSF(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = 0, int? idBadania = null,
             BadanieViewModel parentViewModel = null) : base(mainWindow, OpenInReadOnly, idBadania, parentViewModel)
        {
        }

        public override DocumentType TypBadania
        {
            get { return DocumentType.PTSF; }
        }

        internal override void PrepareTherapyProgramFromStudy(BadanieViewModel parentViewModel)
        {
            // A parent of any other type, or null, leaves ResultsForTherapyProgram unchanged, and
            // the base preparation still runs.
            BadanieKOSF parentKOSF = parentViewModel as BadanieKOSF;

            if (parentKOSF != null)
            {
                ResultsForTherapyProgram = parentKOSF.GetResultsForTherapyProgram();
            }

            base.PrepareTherapyProgramFromStudy(parentViewModel);
        }
    }
}
