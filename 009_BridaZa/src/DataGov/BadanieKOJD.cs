using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.MVVM;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using BridaZa.DataGov.KOJD_AFA;

namespace BridaZa.DataGov
{ 
// --------------------------------------------------------------------------
/// <summary>
/// BadanieKOJD view model
/// </summary>
// --------------------------------------------------------------------------
    class BadanieKOJD : BadanieViewModel
    {
        public override DocumentType TypBadania => DocumentType.KOJD_AFA;

        // ---------------- KARTY BADANIA ------------------

        internal KartaBadaniaDaneWymagane _kartaDaneWym { get; private set; }

        /// <summary>
        /// Set once in CreateCard; one of the cards whose data SelectPatient creates together with
        /// the required-data and PBM cards.
        /// </summary>
        internal KartaBadaniaKartaW _kojdW { get; private set; }
        internal KOJD_AFA.KartaBadaniaKOJDAFAI _kojdKI { get; private set; }
        internal KOJD_AFA.KartaBadaniaKOJDAFAII _kojdKII { get; private set; }
        /// <summary>
        /// The chooser card; it becomes null once a variant command has run.
        /// </summary>
        internal KOJD_AFA.KartaBadaniaKOJDWybor kojdWybor { get; private set; }
        internal KOJD_AFA.KartaBadaniaKOJDAFAPBM _kojdPBM { get; private set; }

        internal KartaBadaniaZatwierdzanie _kartaZatwierdzanie { get; private set; }


        // --------------------------------------------------------------------------
        // ---------------- CONTRUCTORS and SUPPORTING MEMBERS ----------------------

        // --------------------------------------------------------------------------
        /// <summary>
        /// Create a new badanie !
        /// </summary>
        // --------------------------------------------------------------------------
        public BadanieKOJD(IBridaZaWindow mainWindow, 
            DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Edition, 
            int? idBadania = null)
            : base(mainWindow, idBadania, OpenInReadOnly)
        {
            WiekMetryka.ShowWiekMetrykalny = null;

            CreateCard();

            // An id means an existing study, so its cards are read from the database and the view
            // starts at the required-data card.
            if (idBadania.HasValue)
            {
                LoadKartyFromBase();
                ShowKartaBadania(_kartaDaneWym);
            }
            else
            {
                UpdateViewControls();
            }

            ActivateCardICommand = new RelayCommand(ActivateCardICommandExecute);
            ActivateCardIICommand = new RelayCommand(ActivateCardIICommandExecute);
        }

        private void CreateCard()
        {
            // Order of adding sets card order: required data, W, chooser, PBM, approval; the
            // chooser's slot is where a variant card later goes.
            _kartaDaneWym = new KartaBadaniaDaneWymagane(this, "Patient");
            _listKartyBadania.Add(_kartaDaneWym);
            _kojdW = new KartaBadaniaKartaW(this);
            _listKartyBadania.Add(_kojdW);
            kojdWybor = new KartaBadaniaKOJDWybor(this);
            _listKartyBadania.Add(kojdWybor);

            _kojdPBM = new KartaBadaniaKOJDAFAPBM(this);
            _listKartyBadania.Add(_kojdPBM);

            _kartaZatwierdzanie = new KartaBadaniaZatwierdzanie(this);
            _listKartyBadania.Add(_kartaZatwierdzanie);

            ShowKartaBadania(_kartaDaneWym);
        }

        // --------------------------------------------------------------------------
        // --------------- VIEW UPDATE SECTION --------------------

        // --------------------------------------------------------------------------
        /// <summary>
        /// Aktualizuje dane w widoku do znanych informacji w modelu badania (view model). 
        /// </summary>
        // --------------------------------------------------------------------------
        public override void UpdateViewControls()
        {
            base.UpdateViewControls();
        }

        // --------------------------------------------------------------------------
        // --------------- COMMANDS SECTION --------------------

        #region Commands 

        public ICommand ActivateCardICommand { get; private set; }

        public ICommand ActivateCardIICommand { get; private set; }



        /// <summary>
        /// Precondition: the chooser is still in the list. After a variant is picked, kojdWybor is
        /// null and the list of cards shows the chooser no more, so it can't be run again.
        /// </summary>
        private void ActivateCardICommandExecute()
        {
            // Replaces the chooser in place: inserting at its index and then removing it leaves
            // the new card at the same position. With only the five CreateCard cards, the list
            // goes from [DaneWym, W, Wybor, PBM, Zatw] to [DaneWym, W, KI, PBM, Zatw].
            _kojdKI = new KartaBadaniaKOJDAFAI(this);
            _listKartyBadania.Insert(_listKartyBadania.IndexOf(kojdWybor), _kojdKI);
            _listKartyBadania.Remove(kojdWybor);
            // Raised after the list change so views bound to KartyBadania show the new set of
            // cards.
            OnPropertyChanged(nameof(KartyBadania));
            // Card data for the variant is created here, because SelectPatient creates it only for
            // the fixed cards.
            CreateKartyDBData(_kojdKI);

            ShowKartaBadania(_kojdKI);
            kojdWybor = null;
        }
        private void ActivateCardIICommandExecute()
        {
            _kojdKII = new KartaBadaniaKOJDAFAII(this);
            _listKartyBadania.Insert(_listKartyBadania.IndexOf(kojdWybor), _kojdKII);
            _listKartyBadania.Remove(kojdWybor);
            OnPropertyChanged(nameof(KartyBadania));
            CreateKartyDBData(_kojdKII);

            ShowKartaBadania(_kojdKII);
            kojdWybor = null;
        }


        #endregion

        // --------------------------------------------------------------------------
        // --------------- Database Related methods --------------------

        public override void LoadKartyFromBase()
        {
            // Set when at least one variant card has stored data, which decides whether the
            // chooser stays.
            bool wyborRemove = false;

            base.LoadKartyFromBase();

            _kojdKI = new KartaBadaniaKOJDAFAI(this);
            _kojdKI.LoadCardFromBase();

            // A non-null main row means this variant was saved for the study; otherwise the field
            // is reset to null.
            if (_kojdKI.KartaMainRowView != null)
            {
                wyborRemove = true;
                _listKartyBadania.Insert(_listKartyBadania.IndexOf(kojdWybor), _kojdKI);
            }
            else
            {
                _kojdKI = null;
            }

            _kojdKII = new KartaBadaniaKOJDAFAII(this);
            _kojdKII.LoadCardFromBase();

            if (_kojdKII.KartaMainRowView != null)
            {
                wyborRemove = true;
                _listKartyBadania.Insert(_listKartyBadania.IndexOf(kojdWybor), _kojdKII);
            }
            else
            {
                _kojdKII = null;
            }

            // The chooser is kept only when neither variant was found, so the user can still pick
            // one.
            if(wyborRemove) _listKartyBadania.Remove(kojdWybor);
        }

        // --------------------------------------------------------------------------
        /// <summary>
        /// Wybor pacjnt. Tworzy bądź ładuje projekt badania (wiersz badania) dla danych pacjenta.
        /// </summary>
        // --------------------------------------------------------------------------
        public override bool SelectPatient(long idPatient)
        {
            // The study row is created first so that the cards created below have a row to attach
            // to.
            CreateNewBadanieRow(idPatient);
            // Następnie uaktualnia część danych ogólnych
            if (!_kartaDaneWym.UpdatePatientSelected())
                return false;
            // Only runs when the patient update succeeds; a false result returns before any card
            // data is created.
            CreateKartyDBData(_kartaDaneWym, _kojdW, _kojdPBM);
            return true;
        }


        public override IKartaBadania PreparePrintCard(TreeDocumentTypeViewModel doc)
        {
            KartaBadania karta = null;

            // Any other tree item type, or a code not listed below, gives null.
            if(doc is TreeDocumentTypeDocumentViewModel doctype)
            {
                // Each code gets a new card instance, not the one held in this view model's
                // fields.
                switch(doctype.CardCode)
                {
                    case "W":
                        karta = new KartaBadaniaKartaW(this);
                        break;
                    case "I":
                        karta = new KartaBadaniaKOJDAFAI(this);
                        break;
                    case "II":
                        karta = new KartaBadaniaKOJDAFAII(this);
                        break;

                    case "PBM":
                        karta = new KartaBadaniaKOJDAFAPBM(this);
                        break;
                }
            }

            return karta;
        }

        /// <summary>
        /// Static: builds the tree nodes for printing blank cards of this study type without any
        /// study instance.
        /// </summary>
        public static IEnumerable<ITreeDataBase> FillCardForEmptyPrint(IDockWindowWithInnerWindow dockWindow, Func<IDockWindowWithInnerWindow, ITreeDataBase,
            IDocumentActionButtonActions> actions, ITreeRootManager manager, ITreeDataBase parent)
        {
            List<ITreeDataBase> tree = new List<ITreeDataBase>();




            tree.Add(new TreeDocumentTypeDocumentKartaWywiadViewModel(dockWindow, parent, actions, DocumentType.KOJD_AFA));
            // The codes "I", "II" and "PBM" match the cases in PreparePrintCard; captions are the
            // type name plus a suffix, such as Name + "-I".
            tree.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOJD_AFA, "I", DocumentType.KOJD_AFA.Name + "-I", null));
            tree.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOJD_AFA, "II", DocumentType.KOJD_AFA.Name + "-II", null));
            tree.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOJD_AFA, "PBM", DocumentType.KOJD_AFA.Name + "-PBM", null));

            // Each node is registered with the manager, and the same list is also returned to the
            // caller.
            foreach(var item in tree)
            {
                manager.AddTreeData(item);
            }

            return tree;
        }
    }
}
