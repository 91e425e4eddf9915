/*
 * Adds the therapy-progress card and the profile card to a therapy programme. It does so by
 * overriding CreateDedicatedCard, which the base class calls while building its card list. The
 * progress card is added before the profile card, so they follow the required-data card and
 * precede the approval card. Both cards are exposed as properties that raise change notifications
 * when replaced.
 */
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.DataGov.TherapyProgram.Structure;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.TherapyProgram
{
    public abstract class TherapyProgramWithProgress : TherapyProgramMain
    {
        #region Properties

        protected TherapyCardsList ResultsForTherapyProgram;

        private KartaTerapiiPostepTerapii _kartaTerapiiPostepTerapii;
        protected internal KartaTerapiiPostepTerapii KartaTerapiiPostepTerapii
        {
            get => _kartaTerapiiPostepTerapii;
            protected set
            {
                if (Equals(_kartaTerapiiPostepTerapii, value)) return;
                _kartaTerapiiPostepTerapii = value;
                RaisePropertyChanged("KartaTerapiiPostepTerapii");
            }
        }

        private KartaTerapiiProfil _kartaTerapiiProfil;
        protected internal KartaTerapiiProfil KartaTerapiiProfil
        {
            get => _kartaTerapiiProfil;
            protected set
            {
                if (Equals(_kartaTerapiiProfil, value)) return;
                _kartaTerapiiProfil = value;
                RaisePropertyChanged("KartaTerapiiProfil");
            }
        }
        #endregion

        #region Constructor
        public TherapyProgramWithProgress(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Normal, int? idBadania = null, BadanieViewModel parentViewModel = null)
            : base(mainWindow, OpenInReadOnly, idBadania, parentViewModel)
        {
            
        }
        #endregion

        #region Public properties

        /// <summary>
        /// A get-only auto-property that this class never assigns, so it keeps its default value
        /// unless a derived class overrides it.
        /// </summary>
        public override DocumentType TypBadania { get; }

        #endregion

        #region Public methods

        /// <summary>
        /// Runs inside the base constructor, before this class's constructor body. The progress
        /// card is added first, so it lands at the index the base constructor shows first.
        /// </summary>
        public override void CreateDedicatedCard()
        {
            KartaTerapiiPostepTerapii = new KartaTerapiiPostepTerapii(this);
            _listKartyBadania.Add(KartaTerapiiPostepTerapii);

            KartaTerapiiProfil = new KartaTerapiiProfil(this);
            _listKartyBadania.Add(KartaTerapiiProfil);
        }

        #endregion
    }
}
