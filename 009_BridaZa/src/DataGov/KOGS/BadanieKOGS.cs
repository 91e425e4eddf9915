/*
 * Drives one KOGS study document: it builds the study's cards, loads the XML schema of ages,
 * categories and spheres, and turns the autumn and spring card results into per-part
 * lateralization and sphere classifications. The constructor's order matters: the cards are
 * created first, then the two part objects look up their autumn and spring KS-AB cards in the card
 * list, and only after that are saved rows and the XML version loaded. Saving first copies each
 * part card's study date into its main row. The base save then runs, and only if it succeeds are
 * the karta_ac and karta_extension tables written with the same connection pattern that loading
 * uses. AnalysisCards feeds UpdatePartResult, which reads karta_ac rows and DocumentSchemaManager
 * spheres. GetResultsForTherapyProgram and CheckStudyIsFinish re-run each level's analysis before
 * reading its score.
 */
#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring it as nullable.
namespace BridaZa.DataGov.KOGS
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using DalbeBex.Common;
    using DalbeBex.Content.DockWindows;
    using DalbeBex.Resources.Lang.TextDict;

    using BridaZa.DataGov.General;
    using BridaZa.DataGov.General.Interface;
    using BridaZa.DataGov.KOGS.Interface;
    using BridaZa.DataGov.KOGS.Parts;
    using BridaZa.Documents;
    using BridaZa.Documents.General;
    using BridaZa.Documents.General.Interface;
    using BridaZa.Documents.Studies.General.Cards;
    using BridaZa.Patients;
    using BridaZa.Stuff;
    using BridaZa.Stuff.General.Documents;
    using BridaZa.Stuff.Services;

    using static KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager;

    public class BadanieKOGS : BadanieViewModel, IBadanieKOGS, IStudyWithTherapy
    {
        /// <summary>
        /// Card for the required patient data; it is created in CreateCard but never added to
        /// _listKartyBadania, and its setter raises a change only when the value differs.
        /// </summary>
        internal KartaBadaniaDaneWymagane _kartaDaneWym
        {
            get => kartaDaneWym;
            private set
            {
                if (object.Equals(kartaDaneWym, value))
                    return;

                kartaDaneWym = value;
                this.RaisePropertyChanged(nameof(_kartaDaneWym));
            }
        }
        private KartaBadaniaDaneWymagane kartaDaneWym;

        /// <summary>
        /// Interview card, kept in a field because SelectPatient must create its database rows
        /// separately from the part cards.
        /// </summary>
        internal KartaBadaniaKartaW _kogsW
        {
            get => kogsW;
            private set
            {
                if (object.Equals(kogsW, value))
                    return;

                kogsW = value;
                this.RaisePropertyChanged(nameof(_kogsW));
            }
        }
        private KartaBadaniaKartaW kogsW;

        internal KartaBadaniaZatwierdzanie _kartaZatwierdzanie
        {
            get => kartaZatwierdzanie;
            private set
            {
                if (object.Equals(kartaZatwierdzanie, value))
                    return;

                kartaZatwierdzanie = value;
                this.RaisePropertyChanged(nameof(_kartaZatwierdzanie));
            }
        }
        private KartaBadaniaZatwierdzanie kartaZatwierdzanie;

        /// <summary>
        /// Typed as the therapy-program card but holds the KartaBadaniaGenerujMEN instance created
        /// in CreateCard.
        /// </summary>
        internal KartaBadaniaGenerujTherapyProgram _kartaGenerujMEM
        {
            get => kartaGenerujMEM;
            private set
            {
                if (object.Equals(kartaGenerujMEM, value))
                    return;

                kartaGenerujMEM = value;
                this.RaisePropertyChanged(nameof(_kartaGenerujMEM));
            }
        }
        private KartaBadaniaGenerujTherapyProgram kartaGenerujMEM;

        internal KartaBadaniaGenerujPT _kartaPT
        {
            get => kartaPT;
            private set
            {
                if (object.Equals(kartaPT, value))
                    return;

                kartaPT = value;
                this.RaisePropertyChanged(nameof(_kartaPT));
            }
        }
        private KartaBadaniaGenerujPT kartaPT;

        public override bool CanEditResult => base.CanEditResult;

        /// <summary>
        /// Re-entry guard for WiekMetryka_PropertyChanged; while it is true, further birth-date
        /// changes are ignored.
        /// </summary>
        bool _isDataChanging = false;

        #region  Property

        /// <summary>
        /// Holds the ages, categories and spheres read from the XML resources; LoadXmlDocumentData
        /// clears and refills it, and UpdatePartResult and the result methods read it.
        /// </summary>
        public KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager DocumentSchemaManager
        {
            get => _DocumentSchemaManager;
            private set
            {
                if (object.Equals(_DocumentSchemaManager, value))
                    return;

                _DocumentSchemaManager = value;
                this.RaisePropertyChanged(nameof(DocumentSchemaManager));
            }
        }
        private KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager _DocumentSchemaManager;

        /// <summary>
        /// Summary of the autumn part, built in the constructor from the autumn KS-AB card;
        /// UpdatePartResult writes its lateralization and results.
        /// </summary>
        public KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartAutum
        {
            get => _KartaBadaniaKOGSPpartAutum;
            private set => this.SetProperty(ref _KartaBadaniaKOGSPpartAutum, value);
        }
        private KartaBadaniaKOGSPpart _KartaBadaniaKOGSPpartAutum;

        /// <summary>
        /// Summary of the spring part; UpdatePartResult also writes here for every study type other
        /// than Autumn, including the Exp types.
        /// </summary>
        public KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartSpring
        {
            get => _KartaBadaniaKOGSPpartSpring;
            private set => this.SetProperty(ref _KartaBadaniaKOGSPpartSpring, value);
        }
        private KartaBadaniaKOGSPpart _KartaBadaniaKOGSPpartSpring;

        #endregion

        public BadanieKOGS(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Default, int? idBadania = null)
            : base(mainWindow, idBadania, OpenInReadOnly)
        {
            this.DocumentSchemaManager = new KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager(this);
            // Must run before the two part objects are built, because their constructor arguments
            // are looked up in _listKartyBadania with First, which throws if no matching card
            // exists.
            CreateCard();

            // The two KS-AB cards share one code, so they are told apart by StudyType; only the
            // spring part gets HasHightLevel set to true.
            KartaBadaniaKOGSPpartAutum = new KartaBadaniaKOGSPpart(KOGSStudyType.Autumn, _listKartyBadania.First(x => x is KartaBadaniaKOGSAB && ((KartaBadaniaKOGSAB)x).StudyType == KOGSStudyType.Autumn)) { HasHightLevel = false };
            KartaBadaniaKOGSPpartSpring = new KartaBadaniaKOGSPpart(KOGSStudyType.Spring, _listKartyBadania.First(x => x is KartaBadaniaKOGSAB && ((KartaBadaniaKOGSAB)x).StudyType == KOGSStudyType.Spring)) { HasHightLevel = true };

            if (idBadania.HasValue)
            {
                LoadKartyFromBase();
                // An existing study loads the schema version stored in its badanie_wersja column,
                // and its required-data tab is hidden; a new study asks the version helpers for
                // version -1.
                LoadXmlDocumentData((int)CurrentBadanieRow["badanie_wersja"]);
                _kartaDaneWym.VisibleOnTab = System.Windows.Visibility.Collapsed;
            }
            else
            {
                LoadXmlDocumentData(-1);
            }

            // Subscribed after loading, so birth dates set while loading do not go through the
            // handler.
            this.WiekMetryka.PropertyChanged += WiekMetryka_PropertyChanged;

            // Opens on the profile card; FirstOrDefault passes null if no card has the KS-P code.
            ShowKartaBadania(KartyBadania.FirstOrDefault(x => x.KartaCode == "KS-P"));
            UpdateViewControls();
        }

        private void WiekMetryka_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(WiekMetryka.BirdDate))
            {
                if (_isDataChanging)
                    return;

                _isDataChanging = true;

                // Copies the study's birth date into the autumn and spring cards' age metrics. If
                // that assignment raises a change that comes back here, the guard stops it at the
                // top.
                _listKartyBadania.First(x => x is KartaBadaniaKOGSAB && ((KartaBadaniaKOGSAB)x).StudyType == KOGSStudyType.Autumn).WiekMetrykalny.BirdDate = base.WiekMetryka.BirdDate;
                _listKartyBadania.First(x => x is KartaBadaniaKOGSAB && ((KartaBadaniaKOGSAB)x).StudyType == KOGSStudyType.Spring).WiekMetrykalny.BirdDate = base.WiekMetryka.BirdDate;

                _isDataChanging = false;
            }
        }

        /// <summary>
        /// Names the patient fields handed to the base class, each with a flag; Sex is the only one
        /// flagged false.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, bool>> ListOfUpdateDataField()
        {
            yield return new KeyValuePair<string, bool>("imie", true);
            yield return new KeyValuePair<string, bool>("nazwisko", true);
            yield return new KeyValuePair<string, bool>("Sex", false);
            yield return new KeyValuePair<string, bool>("pesel", true);
            yield return new KeyValuePair<string, bool>("data_urodzenia", true);
        }

        /// <summary>
        /// Leaves existing parameters untouched and creates a default KOGS parameter object only
        /// when none is set.
        /// </summary>
        protected override void CreateParameterIfIsNull()
        {
            if (this.Parameters == null)
            {
                this.Parameters = new BridaZa.DataGov.KOGS.Parts.DocumentParameterKOGS();
            }
        }

        /// <summary>
        /// Builds the card list in display order: interview and profile, then the autumn KS-AB and
        /// KS-ABP pair, then the spring pair, then the generator cards and approval, with separator
        /// cards between the groups.
        /// </summary>
        private void CreateCard()
        {
            _kartaDaneWym = new KartaBadaniaDaneWymagane(this, "KOGS‑W");

            _kogsW = new KartaBadaniaKartaW(this);
            _listKartyBadania.Add(_kogsW);
            _listKartyBadania.Add(new KartaBadaniaKOGSP(this, "KS-P", "Profil"));

            _listKartyBadania.Add(new BridaZa.Documents.General.KartaBadania(this, "Separator", "", 0));

            _listKartyBadania.Add(new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.Autumn));
            _listKartyBadania.Add(new KartaBadaniaKOGSABP(this, "KS-ABP", KOGSStudyType.Autumn));

            _listKartyBadania.Add(new BridaZa.Documents.General.KartaBadania(this, "Separator", null, 0));

            _listKartyBadania.Add(new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.Spring));
            _listKartyBadania.Add(new KartaBadaniaKOGSABP(this, "KS-ABP", KOGSStudyType.Spring));

            // The generator titles are updated before the cards are added to the list.
            _kartaGenerujMEM = new KartaBadaniaGenerujMEN(this);
            _kartaGenerujMEM.UpdateTitle();
            _listKartyBadania.Add(_kartaGenerujMEM);

            _listKartyBadania.Add(new BridaZa.Documents.General.KartaBadania(this, "Separator", null, 0));

            _kartaPT = new KartaBadaniaGenerujPT(this, DocumentType.PTGS);
            _kartaPT.UpdateTitle();
            _listKartyBadania.Add(_kartaPT);

            _listKartyBadania.Add(new BridaZa.Documents.General.KartaBadania(this, "Separator", null, 0));

            _kartaZatwierdzanie = new KartaBadaniaZatwierdzanie(this);
            _listKartyBadania.Add(_kartaZatwierdzanie);
        }

        public override DocumentType TypBadania => DocumentType.KOGS;

        /// <summary>
        /// Every card except the required-data card is enabled only when PatientID has a value, so
        /// a study without a selected patient shows only that card as usable.
        /// </summary>
        public override void UpdateViewControls()
        {
            bool notSelectPatient = base.PatientID.HasValue;

            foreach (var karta in _listKartyBadania)
            {
                if (!(karta is KartaBadaniaDaneWymagane))
                {
                    karta.Enabled = notSelectPatient;
                }
            }
            base.UpdateViewControls();
        }

        /// <summary>
        /// The three collections are cleared first, so loading again for another version replaces
        /// the schema instead of appending to it.
        /// </summary>
        private void LoadXmlDocumentData(int version)
        {
            this.DocumentSchemaManager.AgeCollection.Ages.Clear();
            this.DocumentSchemaManager.CategoryCollection.Categories.Clear();
            this.DocumentSchemaManager.Spheres.Clear();

            /*** Tworzy/Ustawia domyślne wiekiem ***/
            var ageCollections = KDocuments.BridaZa.Schema.DocumentCollection.AgeCollection.Load(DocumentVersions.StreamFromResource(DocumentVersions.GetPathForAgeFile(TypBadania, version), base.GetType()));
            this.DocumentSchemaManager.AgeCollection.AddAges(ageCollections);

            /*** Tworzy/Ustawia domyślne kategoriami ***/
            var categoryCollection = KDocuments.BridaZa.Schema.DocumentCollection.CategoryCollection.Load(DocumentVersions.StreamFromResource(DocumentVersions.GetPathForCategoryFile(TypBadania, version), base.GetType()));
            this.DocumentSchemaManager.CategoryCollection.AddCategories(categoryCollection);

            /** Tworzy/Ustawia domyślne sferami **/
            foreach (string sphereKey in DocumentVersions.GetSphereKeys(TypBadania))
            {
                var sphere = DalbeBex.Common.Xml.XmlSerialize.Load<KDocuments.BridaZa.Schema.DocumentElements.Sphere>(DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(TypBadania, sphereKey, version, PrefixForAllXMLResourceDocument()), base.GetType()));
                this.DocumentSchemaManager.Spheres.Add(sphere);
            }
        }

        public override void LoadKartyFromBase()
        {
            //Wczytuje tabele ac i extension

            base.LoadKartyFromBase();

            // Fills the karta_ac and karta_extension tables for this study through one connection
            // scope, which is released before the cards are touched.
            using (var databaseUse = this.DatabaseProvider.DatabaseUseFactory.Use())
            {
                var karta_AcTableAdapter = new BridaZa.Documents.badanieDataSetTableAdapters.karta_acTableAdapter();
                karta_AcTableAdapter.Connection = databaseUse.Connection;
                karta_AcTableAdapter.FillByIdBadania(base.datasetBadanie.karta_ac, IdBadania);

                var karta_ExtensionTableAdapter = new BridaZa.Documents.badanieDataSetTableAdapters.karta_extensionTableAdapter();
                karta_ExtensionTableAdapter.Connection = databaseUse.Connection;
                karta_ExtensionTableAdapter.FillByIdBadania(base.datasetBadanie.karta_extension, IdBadania);
            }

            // After the tables are filled, each KS-AB card creates its database data. Its age
            // metric then takes the study's birth date and uses the card's own date_create row
            // value as the study date.
            var kartaAutumn = _listKartyBadania.First(x => x is KartaBadaniaKOGSAB && ((KartaBadaniaKOGSAB)x).StudyType == KOGSStudyType.Autumn) as KartaBadaniaKOGSAB;
            if (kartaAutumn is not null)
            {
                kartaAutumn.CreateDBData();
                kartaAutumn.WiekMetrykalny.BirdDate = this.WiekMetryka.BirdDate;
                kartaAutumn.WiekMetrykalny.StudyDate = kartaAutumn.DbKartaMainRow.date_create;
            }

            var kartaSpring = _listKartyBadania.First(x => x is KartaBadaniaKOGSAB && ((KartaBadaniaKOGSAB)x).StudyType == KOGSStudyType.Spring) as KartaBadaniaKOGSAB;
            if (kartaSpring is not null)
            {
                kartaSpring.CreateDBData();
                kartaSpring.WiekMetrykalny.BirdDate = this.WiekMetryka.BirdDate;
                kartaSpring.WiekMetrykalny.StudyDate = kartaSpring.DbKartaMainRow.date_create;
            }
        }

        /// <summary>
        /// Writes each part card's StudyDate into its main row's date_create before the base save,
        /// so the base save stores it; with no StudyDate the row keeps its current value.
        /// </summary>
        protected override bool SaveBadanieToBaseOverride(bool showMessage = true)
        {

            var kartaAutumn = _listKartyBadania.First(x => x is KartaBadaniaKOGSAB && ((KartaBadaniaKOGSAB)x).StudyType == KOGSStudyType.Autumn) as KartaBadaniaKOGSAB;
            if (kartaAutumn is not null)
                kartaAutumn.DbKartaMainRow.date_create = kartaAutumn.WiekMetrykalny.StudyDate.HasValue ? kartaAutumn.WiekMetrykalny.StudyDate.GetValueOrDefault() : kartaAutumn.DbKartaMainRow.date_create;

            var kartaSpring = _listKartyBadania.First(x => x is KartaBadaniaKOGSAB && ((KartaBadaniaKOGSAB)x).StudyType == KOGSStudyType.Spring) as KartaBadaniaKOGSAB;
            if (kartaSpring is not null)
                kartaSpring.DbKartaMainRow.date_create = kartaSpring.WiekMetrykalny.StudyDate.HasValue ? kartaSpring.WiekMetrykalny.StudyDate.GetValueOrDefault() : kartaSpring.DbKartaMainRow.date_create;

            // If the base save fails, nothing is written to karta_ac or karta_extension and false
            // is returned.
            if (base.SaveBadanieToBaseOverride(showMessage) == false)
                return false;

            using (var databaseUse = this.DatabaseProvider.DatabaseUseFactory.Use())
            {
                var karta_AcTableAdapter = new BridaZa.Documents.badanieDataSetTableAdapters.karta_acTableAdapter();
                karta_AcTableAdapter.Connection = databaseUse.Connection;
                var karta_ExtensionTableAdapter = new BridaZa.Documents.badanieDataSetTableAdapters.karta_extensionTableAdapter();
                karta_ExtensionTableAdapter.Connection = databaseUse.Connection;

                // Only added and modified rows are sent, so deleted rows are not part of this
                // update.
                var added_AC = datasetBadanie.karta_ac.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
                karta_AcTableAdapter.Update(added_AC);
                // AcceptChanges marks every row unchanged, so the next save does not send the same
                // rows again.
                datasetBadanie.karta_ac.AcceptChanges();

                var added_Extension = datasetBadanie.karta_extension.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
                karta_ExtensionTableAdapter.Update(added_Extension);
                datasetBadanie.karta_extension.AcceptChanges();
            }

            return true;
        }

        public override void AutomaticHelpTextToCard()
        {
            base.AutomaticHelpTextToCard();
        }

        /// <summary>
        /// Runs the base analysis first and then refreshes the part summaries for all four study
        /// types. The two Exp types write into the spring part because UpdatePartResult chooses the
        /// autumn part only for Autumn.
        /// </summary>
        public override void AnalysisCards()
        {
            base.AnalysisCards();

            UpdatePartResult(KOGSStudyType.Autumn);
            UpdatePartResult(KOGSStudyType.Spring);

            UpdatePartResult(KOGSStudyType.AutumnExp);
            UpdatePartResult(KOGSStudyType.SpringExp);
        }

        /// <summary>
        /// A null part object throws. A missing KS-AB card for the type returns with nothing
        /// changed.
        /// </summary>
        private void UpdatePartResult(KOGSStudyType studyType)
        {
            var partKartaKOGS = studyType == KOGSStudyType.Autumn ? KartaBadaniaKOGSPpartAutum : KartaBadaniaKOGSPpartSpring;
            if (partKartaKOGS is null)
                throw new System.Exception("Wystąpił błąd przy tworzeniu wyników dla części karty KOGS.");

            // The study type is passed as an integer to FindKarta together with the KS-AB code.
            var kartaKOGSAB = FindKarta("KS-AB", (int)studyType) as KartaBadaniaKOGSAB;

            if (kartaKOGSAB is null)
                return;

            // Makes sure the card has its main row, because its id is used to find the matching
            // karta_ac row.
            kartaKOGSAB.CreateDBData();

            // Takes the first karta_ac row that belongs to this card and has Sphere "M". With no
            // such row, Hand, Eye, Ear and Leg keep the values they had before.
            var results = datasetBadanie.Tables["karta_ac"].Select().FirstOrDefault(x => (int)x["Id_karty"] == (int)kartaKOGSAB.DbKartaMainRow["id"] && (string)x["Sphere"] == "M");
            if (results is not null)
            {
                partKartaKOGS.Hand = CreateResultLat(results["A1_result"]?.ToString());
                partKartaKOGS.Eye = CreateResultLat(results["A2_result"]?.ToString());
                partKartaKOGS.Ear = CreateResultLat(results["A3_result"]?.ToString());
                partKartaKOGS.Leg = CreateResultLat(results["A4_result"]?.ToString());
            }

            // The four codes are combined into ModelLat: all 0 gives 0, all 1 gives 1, a mix of
            // only 0 and 1 gives 2, and any 2 with no -1 gives 3. Any -1 gives -1. For example,
            // Hand 0, Eye 0, Ear 1 and Leg 0 have min 0 and max 1, so ModelLat is 2.
            var lateralizationData = new[] { partKartaKOGS.Hand, partKartaKOGS.Eye, partKartaKOGS.Ear, partKartaKOGS.Leg };

            if (lateralizationData.Min() == 0 && lateralizationData.Max() == 0)
                partKartaKOGS.ModelLat = 0;
            else if (lateralizationData.Min() == 1 && lateralizationData.Max() == 1)
                partKartaKOGS.ModelLat = 1;
            else if (lateralizationData.Min() >= 0 && lateralizationData.Max() <= 1)
                partKartaKOGS.ModelLat = 2;
            else if (lateralizationData.Min() >= 0)
                partKartaKOGS.ModelLat = 3;
            else
                partKartaKOGS.ModelLat = -1;

            // Sphere classifications are filled only for Autumn and Spring; the Exp types stop
            // after the lateralization.
            if (studyType != KOGSStudyType.Autumn && studyType != KOGSStudyType.Spring)
                return;

            List<string> results1 = new List<string>();

            foreach (KDocuments.BridaZa.Schema.DocumentElements.Sphere sphere in this.DocumentSchemaManager.Spheres)
            {
                // Single throws unless each sphere has exactly one level whose Age equals the name
                // built for this study type. The results list follows the order of
                // DocumentSchemaManager.Spheres.
                var level = sphere.Levels.Single(x => x.Age == PrimitiveKartaBadaniaKOGS.CreateAgeName(studyType));
                results1.Add(level.ScoreClassification);
            }

            partKartaKOGS.Results = new(results1);
        }

        /// <summary>
        /// Maps a karta_ac result string to a code: "5" gives 0 and "J" gives 1. The six listed
        /// strings give 2, and anything else, null included, gives -1.
        /// </summary>
        private int CreateResultLat(string data)
        {
            switch (data)
            {
                case "5": return 0;
                case "J": return 1;
                case "E":
                case "I":
                case "F":
                case "9":
                case "6":
                case ":": return 2;
            }

            return -1;
        }

        /// <summary>
        /// Builds a language key from the prefix plus Right, Left, Cross or Unknown. Codes 0, 1 and
        /// 2 match the codes from CreateResultLat, and 3, -1 and every other value give the Unknown
        /// key.
        /// </summary>
        public string GetLateralizationName(string prefix, int value)
        {
            switch (value)
            {
                case 0: return LanguageDict.GetText($"{prefix}Right");
                case 1: return LanguageDict.GetText($"{prefix}Left");
                case 2: return LanguageDict.GetText($"{prefix}Cross");
                case 3: return LanguageDict.GetText($"{prefix}Unknown");
                default: return LanguageDict.GetText($"{prefix}Unknown");
            }
        }

        /// <summary>
        /// Recalculates every level of every sphere. From levels classified "N" it collects the
        /// tests whose result is "0" or "1", in sphere and level order.
        /// </summary>
        public TherapyProgram.Models.TherapyCardsList GetResultsForTherapyProgram()
        {
            var list = new TherapyProgram.Models.TherapyCardsList();
            foreach (var sphere in DocumentSchemaManager.Spheres)
            {
                foreach (var level in sphere.Levels)
                {
                    level.AnalisysResult();
                    if (level.ScoreClassification == "N")
                    {
                        var tests = level.Tests.Where(x => x.Result == "0" || x.Result == "1");
                        foreach (var test in tests)
                            list.AddTest(test);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// The new study row is created before the parts' cards get theirs and the required-data
        /// card is updated. The return value is whatever UpdatePatientSelected reports.
        /// </summary>
        public override bool SelectPatient(long idPatient)
        {
            // The study row comes first, because CreateDBData on each part card and
            // CreateKartyDBData on the interview card attach their rows to it.
            CreateNewBadanieRow(idPatient);
            // The parts' cards and the interview card get their rows once the study has its row.
            foreach (var karta in _listKartyBadania.OfType<KartaBadaniaKOGSAB>())
                karta.CreateDBData();
            CreateKartyDBData(_kogsW);
            // Once a patient is chosen, the required-data tab is hidden, just as it is when an
            // existing study is opened.
            _kartaDaneWym.VisibleOnTab = System.Windows.Visibility.Collapsed;
            return _kartaDaneWym.UpdatePatientSelected();
        }

        /// <summary>
        /// Returns the enum member name Individual, which LoadXmlDocumentData puts into every
        /// sphere resource path.
        /// </summary>
        public override string PrefixForAllXMLResourceDocument()
        {
            return nameof(EnumKOGSStudyType.Individual);
        }

        /// <summary>
        /// With no row or a blank parameters column, existing parameters are kept, or defaults are
        /// created if there are none. Otherwise the column's JSON string replaces the parameters.
        /// </summary>
        protected override void ReadParameters(System.Data.DataRowView? row)
        {
            if (row is null || string.IsNullOrWhiteSpace(row["parameters"]?.ToString()))
            {
                if (this.Parameters is null)
                {
                    this.Parameters = new BridaZa.DataGov.KOGS.Parts.DocumentParameterKOGS();
                }

                return;
            }

            var str = (string)row["parameters"];

            this.Parameters = Newtonsoft.Json.JsonConvert.DeserializeObject<BridaZa.DataGov.KOGS.Parts.DocumentParameterKOGS>(str);
        }

        /// <summary>
        /// Makes sure parameters exist before saving. Without a row view it returns without calling
        /// the base save.
        /// </summary>
        protected override void SaveParameters()
        {
            if (this.Parameters is null)
            {
                this.Parameters = new BridaZa.DataGov.KOGS.Parts.DocumentParameterKOGS();
            }

            if (BadanieRowView is null)
                return;

            base.SaveParameters();
        }

        /// <summary>
        /// Re-runs each level's analysis and collects, per age, one line for every sphere whose
        /// level scores -3. Scores -2 and -1 add nothing. Null means no errors were found. For
        /// example, two incomplete spheres at the same age produce one diagnosis line listing both
        /// spheres.
        /// </summary>
        public override string? CheckStudyIsFinish(string docType)
        {
            Dictionary<KDocuments.BridaZa.Schema.DocumentElements.Age, string> errors = new();

            foreach (KDocuments.BridaZa.Schema.DocumentElements.Sphere sphere in this.DocumentSchemaManager.Spheres)
            {
                foreach (var level in sphere.Levels)
                {
                    level.AnalisysResult();
                    switch (level.Score)
                    {
                        case -3:
                            // Several spheres can report the same age, so the age's entry is
                            // created once and then appended to.
                            if (!errors.ContainsKey(level.GetAge()))
                                errors.Add(level.GetAge(), "");

                            errors[level.GetAge()] += $"\n- Sfera {sphere.Type} nie jest w pełni wypełniona.";
                            break;

                        case -2:
                        case -1:
                            break;
                    }
                }
            }

            string strErrors = "";
            // Each age with errors adds one line, using its lower-cased AgeName followed by that
            // age's sphere lines.
            foreach (var key in errors.Keys)
            {
                strErrors += $"\nDiagnoza {key.AgeName.ToLower()} posiada następujące błędy: {errors[key]}";
            }

            if (string.IsNullOrWhiteSpace(strErrors))
            {
                return null;
            }
            else
            {
                // The returned message starts with a fixed header, then a newline, then the
                // collected per-age lines.
                return $"Nie można utworzyć, zaktualizować programów terapii, ponieważ znaleziono błędy.{'\n'}{strErrors}";
            }
        }
    }
}
#pragma warning restore CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.
#pragma warning restore CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring it as nullable.
