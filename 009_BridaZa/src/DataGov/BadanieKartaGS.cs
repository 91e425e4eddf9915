using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov
{
    /// <summary>
    /// The school-readiness information (KTGS) stored of version 13 and over: the same cards as the version
    /// 9–12 study (the patient's data, the MEN-I/74 form filled in from the KOGS study, approval),
    /// which the document factory opens by the stored version.
    /// </summary>
    internal class BadanieKartaGS : BadanieKartaGS_2
    {
        public BadanieKartaGS(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Full, int? idBadania = null, BadanieViewModel parentViewModel = null)
            : base(mainWindow, OpenInReadOnly, idBadania, parentViewModel)
        {
        }
    }
}
