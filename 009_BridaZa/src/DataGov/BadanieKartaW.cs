using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;

namespace BridaZa.DataGov
{
    /// <summary>
    /// The interview card on its own (KOKW, "Karta wywiadu"), as the add-study screen offers it: the patient's
    /// card, the interview card (KARTA-W) and the approval card, as in the other studies.
    /// </summary>
    public class BadanieKartaW : BadanieViewModel
    {
        public override DocumentType TypBadania => DocumentType.KOKW;

        internal KartaBadaniaDaneWymagane _kartaDaneWym { get; private set; }
        internal KartaBadaniaKartaW _kartaW { get; private set; }
        internal KartaBadaniaZatwierdzanie _kartaZatwierdzanie { get; private set; }

        public BadanieKartaW(IBridaZaWindow mainWindow, DocumentOpenMode openMode = DocumentOpenMode.Edition, int? idBadania = null)
            : base(mainWindow, idBadania, openMode)
        {
            _kartaDaneWym = new KartaBadaniaDaneWymagane(this);
            _listKartyBadania.Add(_kartaDaneWym);
            _kartaW = new KartaBadaniaKartaW(this);
            _listKartyBadania.Add(_kartaW);
            _kartaZatwierdzanie = new KartaBadaniaZatwierdzanie(this);
            _listKartyBadania.Add(_kartaZatwierdzanie);

            if (idBadania.HasValue)
                LoadKartyFromBase();
            ShowKartaBadania(_kartaDaneWym);
            UpdateViewControls();
        }

        /// <summary>The study row for the patient is made first, then the patient's card takes the patient, then the cards get their rows.</summary>
        public override bool SelectPatient(long idPatient)
        {
            CreateNewBadanieRow(idPatient);
            if (!_kartaDaneWym.UpdatePatientSelected())
                return false;
            CreateKartyDBData(_kartaDaneWym, _kartaW);
            return true;
        }
    }
}
