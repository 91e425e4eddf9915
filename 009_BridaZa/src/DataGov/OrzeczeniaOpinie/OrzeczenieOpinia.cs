using BridaZa.DataGov.OrzeczeniaOpinie;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Language;

namespace BridaZa.DataGov
{
    /// <summary>
    /// A ruling or opinion (orzeczenie / opinia): one document of the type chosen when it is
    /// created, held in a single card whose layout follows that type, followed by the approval
    /// card that saves and locks it.
    /// </summary>
    public class OrzeczenieOpinia : BadanieViewModel
    {
        private readonly DocumentType _typBadania;

        public override DocumentType TypBadania => _typBadania;

        internal KartaOrzeczeniaOpinii KartaOrzeczeniaOpinii { get; private set; }

        public OrzeczenieOpinia(ILanguageDict languageDict, IBridaZaWindow mainWindow, DocumentOpenMode openMode,
            DocumentType documentType, int? idBadania = null)
            : base(mainWindow, openMode)
        {
            _typBadania = documentType;
            // The card reads the document type, so the cards are made before the stored study loads.
            KartaOrzeczeniaOpinii = new KartaOrzeczeniaOpinii(this, documentType.Name, languageDict.GetText("txt" + documentType.Name));
            _listKartyBadania.Add(KartaOrzeczeniaOpinii);
            _listKartyBadania.Add(new KartaBadaniaZatwierdzanie(this));

            if (idBadania.HasValue)
            {
                LoadBadanieRowView(idBadania.Value);
                LoadKartyFromBase();
            }
            ShowKartaBadania(KartaOrzeczeniaOpinii);
            UpdateViewControls();
        }

        /// <summary>
        /// The study row for the patient is made first and takes the patient's data (with no
        /// patient card, as that card does in the other studies), then the card gets its rows.
        /// </summary>
        public override bool SelectPatient(int idPatient)
        {
            base.SelectPatient(idPatient);
            if (!TakePatientData())
                return false;
            CreateKartyDBData(KartaOrzeczeniaOpinii);
            return true;
        }
    }
}
