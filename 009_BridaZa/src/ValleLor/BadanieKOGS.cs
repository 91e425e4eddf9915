/*
 * Drives one KOGS study document: it builds the ordered list of study cards, loads the XML schema
 * (ages, categories, spheres) that the cards are scored against, and saves card rows to the
 * database. The constructor creates the schema manager and the two result parts, optionally loads
 * a stored study row, builds the cards, and then either hides everything but the path-select card
 * for a new study or reloads the schema and card data for a stored one. Changing the study type on
 * the path-select card adds or removes the extension cards beside each KS-AB card. AnalysisCards
 * fills the autumn and spring result parts from the KS-AB card rows, the lateralization row and
 * the schema levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Xml;
using Prism.Mvvm;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Documents.General;
using BridaZa.ValleLor.General;
using BridaZa.ValleLor.KOGS;
using BridaZa.ValleLor.KOGS.Interface;
using BridaZa.ValleLor.KOGS.Parts;

namespace BridaZa.ValleLor
{
    internal class BadanieKOGS : BridaZa.Documents.General.BadanieViewModel, IBadanieKOGS
    {
        #region Private CTOR

        /// <summary>
        /// Result parts for the autumn and spring halves of the study; UpdatePartResult writes
        /// lateralization, chronological age and sphere classifications into them.
        /// </summary>
        private KartaBadaniaKOGSPpart kartaBadaniaKOGSPpartAutum;
        private KartaBadaniaKOGSPpart kartaBadaniaKOGSPpartSpring;
        /// <summary>
        /// Extension cards currently inserted after the autumn and spring KS-AB cards: either a
        /// full KS-AB card for the extended age or a StudyCardAddExtension placeholder. Each is
        /// null whenever its card is not in the list, which UpdateExtensionCardData relies on so
        /// that it never inserts a second one.
        /// </summary>
        private BridaZa.Documents.General.KartaBadania kartaBadaniaKOGSpartAutumExt;
        private BridaZa.Documents.General.KartaBadania kartaBadaniaKOGSpartSpringExt;

        /// <summary>
        /// Backing fields for the cards that other methods reach directly; the remaining cards are
        /// held only in _listKartyBadania.
        /// </summary>
        private BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane karta_dane_wymagane;
        private BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW _kartaKartaW;
        private BridaZa.Documents.Studies.General.Cards.KartaBadaniaZatwierdzanie _kartaZatwierdzanieBadania;
        private BridaZa.ValleLor.KOGS.Parts.KartaBadaniaSelectPath karta_wybierz_tryb;
        private BridaZa.ValleLor.General.KartaBadaniaGenerujTherapyProgram karta_generujMem;

        /// <summary>
        /// The setter ignores an equal value, so PropertyChanged is raised only when a different
        /// card instance is assigned; the four card properties below follow the same pattern.
        /// </summary>
        internal BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane _kartaDaneWym
        {
            get { return karta_dane_wymagane; }
            private set
            {
                if (Equals(karta_dane_wymagane, value))
                    return;

                karta_dane_wymagane = value;
                OnPropertyChanged(nameof(_kartaDaneWym));
            }
        }
        internal BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW _kogsW
        {
            get { return _kartaKartaW; }
            private set
            {
                if (Equals(_kartaKartaW, value))
                    return;

                _kartaKartaW = value;
                OnPropertyChanged(nameof(_kogsW));
            }
        }
        internal BridaZa.Documents.Studies.General.Cards.KartaBadaniaZatwierdzanie _kartaZatwierdzanie
        {
            get { return _kartaZatwierdzanieBadania; }
            private set
            {
                if (Equals(_kartaZatwierdzanieBadania, value))
                    return;

                _kartaZatwierdzanieBadania = value;
                OnPropertyChanged(nameof(_kartaZatwierdzanie));
            }
        }
        /// <summary>
        /// Path-select card; its StudyType decides whether extension cards exist, which sphere
        /// files are loaded and whether extended results are shown.
        /// </summary>
        internal BridaZa.ValleLor.KOGS.Parts.KartaBadaniaSelectPath _kartaPathSelect
        {
            get { return karta_wybierz_tryb; }
            private set
            {
                if (Equals(karta_wybierz_tryb, value))
                    return;

                karta_wybierz_tryb = value;
                OnPropertyChanged(nameof(_kartaPathSelect));
            }
        }
        internal BridaZa.ValleLor.General.KartaBadaniaGenerujTherapyProgram _kartaGenerujMEM
        {
            get { return karta_generujMem; }
            private set
            {
                if (Equals(karta_generujMem, value))
                    return;

                karta_generujMem = value;
                OnPropertyChanged(nameof(_kartaGenerujMEM));
            }
        }

        /// <summary>
        /// Holds the ages, categories and spheres read from the XML definitions;
        /// LoadXmlDocumentData clears and refills it for the requested version.
        /// </summary>
        private KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager documentSchemaManager;
        public KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager DocumentSchemaManager
        {
            get { return documentSchemaManager; }
            private set
            {
                if (Equals(documentSchemaManager, value))
                    return;

                documentSchemaManager = value;
                OnPropertyChanged(nameof(this.DocumentSchemaManager));
            }
        }

        /// <summary>
        /// Assigned once in the constructor; UpdatePartResult changes this object's members rather
        /// than replacing the object.
        /// </summary>
        public KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartAutum
        {
            get { return kartaBadaniaKOGSPpartAutum; }
            private set
            {
                if (Equals(kartaBadaniaKOGSPpartAutum, value))
                    return;
                SetProperty(ref kartaBadaniaKOGSPpartAutum, value);
            }
        }
        public KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartSpring
        {
            get { return kartaBadaniaKOGSPpartSpring; }
            private set
            {
                if (Equals(kartaBadaniaKOGSPpartSpring, value))
                    return;
                SetProperty(ref kartaBadaniaKOGSPpartSpring, value);
            }
        }

        #endregion

        /// <summary>
        /// OpenInReadOnly selects the open mode, edit by default; a null idBadania means a new
        /// study, otherwise the stored study with that id is loaded.
        /// </summary>
        public BadanieKOGS(BridaZa.MainWindow mainWindow, BridaZa.Stuff.General.Documents.DocumentOpenMode OpenInReadOnly = BridaZa.Stuff.General.Documents.DocumentOpenMode.Edit, int? idBadania = null)
            :base(mainWindow, OpenInReadOnly)
        {
            //powinien być wcześniej, aby karty go wykorzystywały
            DocumentSchemaManager = new KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager(this);
            KartaBadaniaKOGSPpartAutum = new KartaBadaniaKOGSPpart(KOGSStudyType.Autumn) { HasHightLevel = false };
            KartaBadaniaKOGSPpartSpring = new KartaBadaniaKOGSPpart(KOGSStudyType.Spring) { HasHightLevel = true };

            // Loading the row first makes CurrentBadanieRow available, which the stored-study
            // branch below reads for its version.
            if (idBadania != null)
                LoadBadanieRowView(idBadania.Value);

            CreateCard();

            #region Po utworzeniu kart przejdź na odpowiednią

            if (idBadania == null)
            {
                // A new study starts with only the path-select card visible; every other card,
                // separators included, is collapsed until a path is chosen.
                foreach (BridaZa.Documents.General.KartaBadania karta in this._listKartyBadania.Where(x => !(x is BridaZa.ValleLor.KOGS.Parts.KartaBadaniaSelectPath)))
                    karta.VisibleOnTab = Visibility.Collapsed;
                this.ShowKartaBadania(_kartaPathSelect);
            }
            else
            {
                // The schema is loaded for the version stored with the study in the badanie_wersja
                // column, so the definitions match that version.
                LoadXmlDocumentData((int)base.CurrentBadanieRow["badanie_wersja"]);
                // Card rows, including karta_ac, must be filled before UpdateExtensionCardData,
                // which looks in karta_ac for rows with an extended age to choose between a full
                // extension card and a placeholder.
                LoadKartyFromBase();
                UpdateExtensionCardData();
                this.ShowKartaBadania(_kartaDaneWym);
            }

            #endregion

            // Runs after all cards exist, so the Enabled pass in UpdateViewControls covers each of
            // them.
            UpdateViewControls();
        }

        /// <summary>
        /// The order of additions is the tab order: path select, required data, W card, profile,
        /// the autumn KS-AB/KS-ABP pair, the spring pair, the therapy-program card and approval,
        /// with separator cards between groups. UpdateExtensionCardData later inserts extension
        /// cards straight after each KS-AB card, so both the autumn and the spring KS-AB card must
        /// be added here or its First calls throw.
        /// </summary>
        private void CreateCard()
        {
            _kartaPathSelect = new KartaBadaniaSelectPath(this);
            this._listKartyBadania.Add(_kartaPathSelect);
            // This subscription makes a change of the chosen study type rebuild the extension
            // cards.
            this._kartaPathSelect.PropertyChanged += _kartaPathSelect_PropertyChanged;

            _kartaDaneWym = new BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane(this, "KOGS‑W");
            this._listKartyBadania.Add(_kartaDaneWym);
            _kogsW = new BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW(this);
            this._listKartyBadania.Add(_kogsW);

            this._listKartyBadania.Add(new KartaBadaniaKOGSP(this, "KS-P", "Profil"));

            this._listKartyBadania.Add(new BridaZa.Documents.General.KartaBadania(this, "Separator", "", 0));
            this._listKartyBadania.Add(new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.Autumn));
            this._listKartyBadania.Add(new KartaBadaniaKOGSABP(this, "KS-ABP", KOGSStudyType.Autumn));
            this._listKartyBadania.Add(new BridaZa.Documents.General.KartaBadania(this, "Separator", null, 0));
            this._listKartyBadania.Add(new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.Spring));
            this._listKartyBadania.Add(new KartaBadaniaKOGSABP(this, "KS-ABP", KOGSStudyType.Spring));
            this._listKartyBadania.Add(new BridaZa.Documents.General.KartaBadania(this, "Separator", null, 0));

            // The therapy-program card is tied to the KOGS_MEN document type and titled from the
            // given text key; UpdateTitle runs before the card joins the list.
            _kartaGenerujMEM = new KartaBadaniaGenerujTherapyProgram(this,Stuff.General.Documents.DocumentType.KOGS_MEN,
                "txtKOGSDocumentMENTitle");
            _kartaGenerujMEM.UpdateTitle();
            this._listKartyBadania.Add(_kartaGenerujMEM);

            this._listKartyBadania.Add(new BridaZa.Documents.General.KartaBadania(this, "Separator", null, 0));
            _kartaZatwierdzanie = new BridaZa.Documents.Studies.General.Cards.KartaBadaniaZatwierdzanie(this);
            this._listKartyBadania.Add(_kartaZatwierdzanie);
        }

        /// <summary>
        /// Only StudyType changes matter; other property changes on the path-select card are
        /// ignored.
        /// </summary>
        private void _kartaPathSelect_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(KartaBadaniaSelectPath.StudyType))
            {
                UpdateExtensionCardData();
            }
        }


        /// <summary>
        /// Reloads the schema, then brings the extension cards in line with the chosen study type.
        /// A new study with no row uses version -1. For Group both extension cards are removed and
        /// their fields cleared; for Individual each missing one is created; for any other value
        /// the list is left as it is. A second call for Individual adds nothing, because the fields
        /// are no longer null.
        /// </summary>
        private void UpdateExtensionCardData()
        {
            if (CurrentBadanieRow != null)
                LoadXmlDocumentData((int)CurrentBadanieRow["badanie_wersja"]);
            else
                LoadXmlDocumentData(-1);

            if (_kartaPathSelect.StudyType == EnumKOGSStudyType.Group)
            {
                if (kartaBadaniaKOGSpartAutumExt != null)
                {
                    _listKartyBadania.Remove(kartaBadaniaKOGSpartAutumExt);
                    kartaBadaniaKOGSpartAutumExt = null;
                }
                if (kartaBadaniaKOGSpartSpringExt != null)
                {
                    _listKartyBadania.Remove(kartaBadaniaKOGSpartSpringExt);
                    kartaBadaniaKOGSpartSpringExt = null;
                }
            }

            if (_kartaPathSelect.StudyType == EnumKOGSStudyType.Individual)
            {
                if (kartaBadaniaKOGSpartAutumExt == null)
                {
                    // First throws if there is no autumn KS-AB card; CreateCard adds one.
                    KartaBadaniaKOGSAB kartaAutumn = _listKartyBadania.OfType<KartaBadaniaKOGSAB>()
                        .First(x => x.StudyType == KOGSStudyType.Autumn);

                    // A karta_ac row whose Age equals the autumn-extension age name means
                    // extension data was saved, so a real KS-AB card for AutumnExp is created and
                    // loaded; otherwise a placeholder card is offered. Either way Enabled is
                    // copied from the base card, e.g. false when no patient is selected.
                    bool hasAutumnExt = datasetBadanie.karta_ac.Select()
                        .Any(x => (string)x["Age"] == PrimitiveKartaBadaniaKOGS.CreateAgeName(KOGSStudyType.AutumnExp));
                    if (hasAutumnExt)
                    {
                        kartaBadaniaKOGSpartAutumExt = new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.AutumnExp) { Enabled = kartaAutumn.Enabled };
                        kartaBadaniaKOGSpartAutumExt.LoadCardFromBase();
                    }
                    else
                        kartaBadaniaKOGSpartAutumExt = new StudyCardAddExtension(this, kartaAutumn.StudyType) { Enabled = kartaAutumn.Enabled };

                    // Inserting at IndexOf plus one places the extension right after its base card
                    // and before the following KS-ABP card.
                    _listKartyBadania.Insert(_listKartyBadania.IndexOf(kartaAutumn) + 1, kartaBadaniaKOGSpartAutumExt);
                }

                if (kartaBadaniaKOGSpartSpringExt == null)
                {
                    KartaBadaniaKOGSAB kartaSpring = _listKartyBadania.OfType<KartaBadaniaKOGSAB>()
                        .First(x => x.StudyType == KOGSStudyType.Spring);

                    // Same decision as for autumn, using the spring-extension age name.
                    bool hasSpringExt = datasetBadanie.karta_ac.Select()
                        .Any(x => (string)x["Age"] == PrimitiveKartaBadaniaKOGS.CreateAgeName(KOGSStudyType.SpringExp));
                    if (hasSpringExt)
                    {
                        kartaBadaniaKOGSpartSpringExt = new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.SpringExp) { Enabled = kartaSpring.Enabled };
                        kartaBadaniaKOGSpartSpringExt.LoadCardFromBase();
                    }
                    else
                        kartaBadaniaKOGSpartSpringExt = new StudyCardAddExtension(this, kartaSpring.StudyType) { Enabled = kartaSpring.Enabled };

                    _listKartyBadania.Insert(_listKartyBadania.IndexOf(kartaSpring) + 1, kartaBadaniaKOGSpartSpringExt);
                }
            }
        }

        #region Interface element

        /// <summary>
        /// Document type passed to every schema path lookup in LoadXmlDocumentData.
        /// </summary>
        public override Stuff.General.Documents.DocumentType TypBadania => Stuff.General.Documents.DocumentType.TSN20_KOGS1_W2;

        #endregion

        #region Override base

        /// <summary>
        /// Sets Enabled from whether a patient is selected on every card except required data and
        /// path select, whose Enabled is left untouched here.
        /// </summary>
        public override void UpdateViewControls()
        {
            bool patientSelected = PatientID.HasValue;

            foreach (BridaZa.Documents.General.KartaBadania karta in _listKartyBadania)
            {
                if (!(karta is BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane) &&
                    !(karta is BridaZa.ValleLor.KOGS.Parts.KartaBadaniaSelectPath))
                    karta.Enabled = patientSelected;
            }

            base.UpdateViewControls();
        }

        /// <summary>
        /// Clears the schema manager and refills it from resource files for the given version: the
        /// ages and categories files depend only on the document type and version, while each
        /// sphere file also depends on the prefix from PrefixForAllXMLResourceDocument, which is
        /// the study type name. Clearing first keeps a reload from adding a second copy of every
        /// age, category and sphere.
        /// </summary>
        private void LoadXmlDocumentData(int version)
        {
            DocumentSchemaManager.AgeCollection.Ages.Clear();
            DocumentSchemaManager.CategoryCollection.Categories.Clear();
            DocumentSchemaManager.Spheres.Clear();

            // Load Ages
            var ages = KDocuments.BridaZa.Schema.DocumentCollection.AgeCollection.Load(
                DocumentVersions.StreamFromResource(DocumentVersions.CreateUriToDefinition(
                    DocumentVersions.GetPathForAgeFile(
                        TypBadania, version), "pack://application:,,,/BridaZa;component/Resources/DefinicjeKart/")));
            DocumentSchemaManager.AgeCollection.AddAges(ages);

            // Load Cateogires
            var category = KDocuments.BridaZa.Schema.DocumentCollection.CategoryCollection.Load(
                DocumentVersions.StreamFromResource(DocumentVersions.CreateUriToDefinition(
                    DocumentVersions.GetPathForCategoryFile(
                        TypBadania, version), "pack://application:,,,/BridaZa;component/Resources/DefinicjeKart/")));
            DocumentSchemaManager.CategoryCollection.AddCategories(category);

            // Load Spheres
            var spheres = DocumentVersions.GetSphereKeys(TypBadania);
            foreach (var sphere in spheres)
            {
                // PrefixForAllXMLResourceDocument is called once per sphere and may switch a None
                // study type to Group as a side effect.
                var sphereElement = DalbeBex.Common.Xml.XmlSerialize.Load<KDocuments.BridaZa.Schema.DocumentElements.Sphere>(
                    DocumentVersions.StreamFromResource(DocumentVersions.CreateUriToDefinition(
                        DocumentVersions.GetPathForSphereFile(
                            TypBadania, sphere, version, this.PrefixForAllXMLResourceDocument()), "pack://application:,,,/BridaZa;component/Resources/DefinicjeKart/")));

                DocumentSchemaManager.Spheres.Add(sphereElement);
            }
        }

        /// <summary>
        /// After the base card data, fills karta_ac and karta_extension for this study id; karta_ac
        /// is then read by UpdateExtensionCardData and UpdatePartResult.
        /// </summary>
        public override void LoadKartyFromBase()
        {
            base.LoadKartyFromBase();

            BridaZa.Documents.badanieDataSetTableAdapters.karta_acTableAdapter tableAdapterKartyAC
                = new BridaZa.Documents.badanieDataSetTableAdapters.karta_acTableAdapter();
            tableAdapterKartyAC.Connection = _mainWindow.ConnectionProvider.GetConnection();
            tableAdapterKartyAC.FillByIdBadania(this.datasetBadanie.karta_ac, IdBadania);

            BridaZa.Documents.badanieDataSetTableAdapters.karta_extensionTableAdapter tableAdapterKartyExtension
                = new BridaZa.Documents.badanieDataSetTableAdapters.karta_extensionTableAdapter();
            tableAdapterKartyExtension.Connection = _mainWindow.ConnectionProvider.GetConnection();
            tableAdapterKartyExtension.FillByIdBadania(this.datasetBadanie.karta_extension, IdBadania);

        }

        /// <summary>
        /// Saves the base study first and returns false without touching the card tables if that
        /// fails.
        /// </summary>
        protected override bool SaveBadanieToBaseOverride(bool showMessage = true)
        {
            if (!base.SaveBadanieToBaseOverride(showMessage))
                return false;


            BridaZa.Documents.badanieDataSetTableAdapters.karta_acTableAdapter
                tableAdapterKartyAC = new BridaZa.Documents.badanieDataSetTableAdapters.karta_acTableAdapter();
            tableAdapterKartyAC.Connection = _mainWindow.ConnectionProvider.GetConnection();

            BridaZa.Documents.badanieDataSetTableAdapters.karta_extensionTableAdapter
                tableAdapterKartyExtension = new BridaZa.Documents.badanieDataSetTableAdapters.karta_extensionTableAdapter();
            tableAdapterKartyExtension.Connection = _mainWindow.ConnectionProvider.GetConnection();

            // Only rows in the Added or ModifiedCurrent state are passed to the adapter; the empty
            // filter and sort strings select all such rows.
            DataRow[] rowsAc = this.datasetBadanie.karta_ac.Select("", "",
                DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
            tableAdapterKartyAC.Update(rowsAc);
            // AcceptChanges marks the table's rows unchanged, so a later save does not send the
            // same rows again.
            this.datasetBadanie.karta_ac.AcceptChanges();

            DataRow[] rowsEx = this.datasetBadanie.karta_extension.Select("", "",
                DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
            tableAdapterKartyExtension.Update(rowsEx);
            this.datasetBadanie.karta_extension.AcceptChanges();

            return true;
        }

        public override void AutomaticHelpTextToCard()
        {
            base.AutomaticHelpTextToCard();
        }

        /// <summary>
        /// Runs the base analysis first, then fills the two result parts for the base and extended
        /// ages.
        /// </summary>
        public override void AnalysisCards()
        {
            base.AnalysisCards();

            UpdatePartResult(KOGSStudyType.Autumn);
            UpdatePartResult(KOGSStudyType.Spring);
            UpdatePartResult(KOGSStudyType.AutumnExp);
            UpdatePartResult(KOGSStudyType.SpringExp);
        }

        #endregion

        /// <summary>
        /// Builds the result summary for one part of the study. The Autumn and AutumnExp types fill
        /// the autumn part and the other types fill the spring part, so the calls in AnalysisCards
        /// that come later overwrite what the earlier ones set on the same part object.
        /// </summary>
        private void UpdatePartResult(KOGSStudyType studyType)
        {
            // Any type other than Autumn and AutumnExp, Spring and SpringExp included, selects the
            // spring part.
            KartaBadaniaKOGSPpart part = studyType == KOGSStudyType.Autumn || studyType == KOGSStudyType.AutumnExp ? KartaBadaniaKOGSPpartAutum : KartaBadaniaKOGSPpartSpring;
            if (part == null)
                throw new Exception("Wystąpił błąd przy tworzeniu wyników dla części karty KOGS.");

            // If no KS-AB card is found for this type, e.g. AutumnExp while the study is Group,
            // the part is left unchanged.
            KartaBadaniaKOGSAB kartaKOGSAB = FindKarta("KS-AB", (int)studyType) as KartaBadaniaKOGSAB;
            if (kartaKOGSAB == null)
                return;

            if (kartaKOGSAB.CreateDBData())
            {
                // The earliest study date on the card becomes the study date for the chronological
                // age; with no dates FirstOrDefault yields DateTime.MinValue.
                DateTime studyDate = kartaKOGSAB.DatyBadan.AsEnumerable()
                    .Select(x => x.data)
                    .OrderBy(x => x)
                    .FirstOrDefault();
                part.WiekMetrykalny.BirdDate = WiekMetryka.BirdDate;
                part.WiekMetrykalny.StudyDate = studyDate;
            }

            // The lateralization row is this card's karta_ac row with Sphere "M"; without one,
            // Hand, Eye, Ear and Leg keep whatever they held, possibly set by an earlier call for
            // the same part.
            DataRow rowLat = datasetBadanie.Tables["karta_ac"].Select()
                .FirstOrDefault(x => (int)x["Id_karty"] == (int)kartaKOGSAB.DbKartaMainRow["id"] && (string)x["Sphere"] == "M");
            if (rowLat != null)
            {
                part.Hand = CreateResultLat(rowLat["A1_result"]?.ToString());
                part.Eye = CreateResultLat(rowLat["A2_result"]?.ToString());
                part.Ear = CreateResultLat(rowLat["A3_result"]?.ToString());
                part.Leg = CreateResultLat(rowLat["A4_result"]?.ToString());
            }

            // ModelLat summarizes the four codes: all 0 gives 0, all 1 gives 1, only 0s and 1s
            // give 2, some 2 and no -1 give 3, and any -1 gives -1. For example 0,1,0,0 has min 0
            // and max 1, so 2; 2,0,0,0 has min 0 and max 2, so 3.
            int[] lats = new int[] { part.Hand, part.Eye, part.Ear, part.Leg };
            if (lats.Min() == 0 && lats.Max() == 0)
                part.ModelLat = 0;
            else if (lats.Min() == 1 && lats.Max() == 1)
                part.ModelLat = 1;
            else if (lats.Min() >= 0 && lats.Max() <= 1)
                part.ModelLat = 2;
            else if (lats.Min() >= 0)
                part.ModelLat = 3;
            else
                part.ModelLat = -1;

            // Sphere classifications are built only for the two base types; extension calls stop
            // after lateralization.
            if (studyType != KOGSStudyType.Autumn && studyType != KOGSStudyType.Spring)
                return;

            List<string> results = new List<string>();
            foreach (KDocuments.BridaZa.Schema.DocumentElements.Sphere sphere in DocumentSchemaManager.Spheres)
            {
                // Single throws if a sphere has no level, or more than one, for this age name.
                KDocuments.BridaZa.Schema.DocumentElements.Level level = sphere.Levels
                    .Single(x => x.Age == PrimitiveKartaBadaniaKOGS.CreateAgeName(studyType));
                results.Add(level.ScoreClassification);
            }

            // Individual studies append one more entry per sphere for the age two enum values
            // above studyType, with "X" where the sphere has no such level; for N spheres the list
            // then holds 2N entries.
            if (_kartaPathSelect.StudyType == EnumKOGSStudyType.Individual)
            {
                foreach (KDocuments.BridaZa.Schema.DocumentElements.Sphere sphere in DocumentSchemaManager.Spheres)
                {
                    KDocuments.BridaZa.Schema.DocumentElements.Level levelExt = sphere.Levels
                        .SingleOrDefault(x => x.Age == PrimitiveKartaBadaniaKOGS.CreateAgeName(studyType + 2));
                    if (levelExt == null)
                        results.Add("X");
                    else
                        results.Add(levelExt.ScoreClassification);
                }
            }

            // A new collection replaces the previous Results rather than updating it in place.
            part.Results = new ObservableCollection<string>(results);
        }

        /// <summary>
        /// Maps one lateralization code string to 0, 1 or 2; null and any unlisted string give -1,
        /// which makes ModelLat -1.
        /// </summary>
        private int CreateResultLat(string data)
        {
            switch (data)
            {
                case "5":
                    return 0;
                case "J":
                    return 1;
                case "E":
                case "I":
                case "F":
                case "9":
                case "6":
                case ":":
                    return 2;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Turns a lateralization value into text looked up by prefix plus Right, Left, Cross or
        /// Unknown; 3 and every unlisted value, -1 included, use the Unknown key.
        /// </summary>
        internal string GetLateralizationName(string prefix, int value)
        {
            switch (value)
            {
                case 0:
                    return DalbeBex.Resources.Lang.TextDict.Get_DONT_USE_THIS_FUNCTION2(prefix + "Right", null, false);
                case 1:
                    return DalbeBex.Resources.Lang.TextDict.Get_DONT_USE_THIS_FUNCTION2(prefix + "Left", null, false);
                case 2:
                    return DalbeBex.Resources.Lang.TextDict.Get_DONT_USE_THIS_FUNCTION2(prefix + "Cross", null, false);
                case 3:
                    return DalbeBex.Resources.Lang.TextDict.Get_DONT_USE_THIS_FUNCTION2(prefix + "Unknown", null, false);
                default:
                    return DalbeBex.Resources.Lang.TextDict.Get_DONT_USE_THIS_FUNCTION2(prefix + "Unknown", null, false);
            }
        }

        /// <summary>
        /// Creates a new study row for the patient, then returns the required-data card's result
        /// for the selection.
        /// </summary>
        public override bool SelectPatient(int idPatient)
        {
            CreateNewBadanieRow(idPatient);
            return _kartaDaneWym.UpdatePatientSelected();
        }



        /// <summary>
        /// Besides returning the study type name used as a resource prefix, this forces a None
        /// study type to Group and sets both parts to show extended results only for Individual.
        /// </summary>
        public override string PrefixForAllXMLResourceDocument()
        {
            if (this._kartaPathSelect.StudyType == KOGS.Parts.EnumKOGSStudyType.None)
                this._kartaPathSelect.SetStudyType(KOGS.Parts.EnumKOGSStudyType.Group);

            KartaBadaniaKOGSPpartAutum.ShowExtendedResult = this._kartaPathSelect.StudyType == KOGS.Parts.EnumKOGSStudyType.Individual;
            KartaBadaniaKOGSPpartSpring.ShowExtendedResult = this._kartaPathSelect.StudyType == KOGS.Parts.EnumKOGSStudyType.Individual;

            return this._kartaPathSelect.StudyType.ToString();
        }
    }
}
