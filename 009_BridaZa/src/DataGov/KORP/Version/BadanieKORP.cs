using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;

namespace BridaZa.DataGov.KORP.Version
{
    /// <summary>
    /// The KORP study stored by a program version below 5. It opens with the cards of the newer study
    /// (BridaZa.DataGov.BadanieKORP) over the card definitions of its stored version (DocumentVersions
    /// reads the version's own folder where the program ships one). The cards of the older generation in
    /// this folder (KartaBadaniaKORPP, KartaBadaniaKORPPREAG, KartaBadaniaKORPPREP) ask members of the older
    /// sphere model and views no file holds, so they stay out of the build.
    /// </summary>
    public class BadanieKORP : BridaZa.DataGov.BadanieKORP
    {
        public BadanieKORP(IBridaZaWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Enabled, int? idBadania = null)
            : base(mainWindow, OpenInReadOnly, idBadania)
        {
        }
    }
}
