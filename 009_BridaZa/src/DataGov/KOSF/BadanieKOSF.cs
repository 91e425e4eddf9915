using BridaZa.DataGov.General;
using BridaZa.DataGov.KOSF;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;

namespace BridaZa.DataGov
{
    /// <summary>
    /// The KOSF study (phonemic hearing, ages 3;0 to 7;6): one card, KOSF-A, whose answers give
    /// the points and the hearing level for the child's age. As in the other studies, the
    /// patient's card comes first and the approval card last.
    /// </summary>
    public class BadanieKOSF : BadanieViewModel
    {
        public override DocumentType TypBadania => DocumentType.KOSF;

        internal KartaBadaniaKOSF KartaKOSF { get; private set; }
        internal KartaBadaniaDaneWymagane _kartaDaneWym { get; private set; }
        internal KartaBadaniaZatwierdzanie _kartaZatwierdzanie { get; private set; }

        public BadanieKOSF(IBridaZaWindow mainWindow,
            DocumentOpenMode openMode = DocumentOpenMode.Edition,
            int? idBadania = null)
            : base(mainWindow, idBadania, openMode)
        {
            _kartaDaneWym = new KartaBadaniaDaneWymagane(this, "KOSF-A");
            _listKartyBadania.Add(_kartaDaneWym);
            KartaKOSF = new KartaBadaniaKOSF(this);
            _listKartyBadania.Add(KartaKOSF);
            _listKartyBadania.Add(new KartaBadaniaGenerujTherapyProgram(this, DocumentTypes.ConvertToTherapy(TypBadania)));
            _kartaZatwierdzanie = new KartaBadaniaZatwierdzanie(this);
            _listKartyBadania.Add(_kartaZatwierdzanie);

            if (idBadania.HasValue)
                LoadKartyFromBase();
            ShowKartaBadania(_kartaDaneWym);
            UpdateViewControls();
        }

        /// <summary>
        /// The study row for the patient is made first, then the patient's card takes the patient
        /// (and the birth date the card's age level needs), then the cards get their rows.
        /// </summary>
        public override bool SelectPatient(long idPatient)
        {
            CreateNewBadanieRow(idPatient);
            if (!_kartaDaneWym.UpdatePatientSelected())
                return false;
            CreateKartyDBData(_kartaDaneWym, KartaKOSF);
            return true;
        }

        /// <summary>
        /// The age level decides the result, so a changed birth or study date recounts it.
        /// </summary>
        public override void WiekMetrykalnyAccept()
        {
            base.WiekMetrykalnyAccept();
            KartaKOSF?.NotifyDateChanged();
        }

        /// <summary>
        /// What the study hands to a therapy programme (PTSF): one card of phonemic hearing (SF) at
        /// the age level the child's points are average for (levels 1-2, ages 3-4: RZ_3_4; older:
        /// RZ_5_6); none while the card has no result.
        /// </summary>
        public TherapyCardsList GetResultsForTherapyProgram()
        {
            var list = new TherapyCardsList();
            KOSFPoziom wynik = KartaKOSF?.KOSFWynik;
            if (wynik == null || wynik.IsEmpty())
                return list;
            list.CardSpecyfications.Add(new TherapyCardSpecyfication
            {
                SphereType = "SF",
                CodeAge = wynik.PoziomWieku_Wyszukany <= 2 ? "RZ_3_4" : "RZ_5_6",
                IdCategory = 1,
            });
            return list;
        }
    }
}
