using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using BridaZa.DataGov.General.Interface;
using BridaZa.DataGov.General.Primitive;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.DataGov.General.Sekcje.Study.KartaP;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;

namespace BridaZa.DataGov.General.Study
{
    /// <summary>
    /// A study of the A/C path (KORP and the studies built like it): the card of the child's age
    /// level (A), the cards of the other age levels a sphere's result leads to (C), the PRE cards of
    /// the spheres that start below the first level, the extension card D, the profile (P) and its
    /// description (PD). The card definitions (ages, categories, spheres) are read for the stored
    /// version of the study; the analysis of the filled cards decides the next card.
    /// </summary>
    public abstract class BadanieAC : BadanieViewModel, IStudyAnalysis, IStudyViewModel, IStudyWithTherapy
    {
        private Age currentPrzedzialWiekowy;
        private StudyResult analysisCardResult;

        protected KartaBadania _kartaDaneWymagane;
        protected KartaBadania _kartaW;
        protected KartaBadania _kartaPD;
        protected KartaBadania _kartaZatwierdzanie;

        /// <summary>
        /// The comments of a card A/C follow this level of the card (and the last one).
        /// </summary>
        public int HasCommentsAfterSphereNumber { get; }

        /// <summary>
        /// The height of one line of a sphere on a card A/C; an absolute height keeps one page per sphere group.
        /// </summary>
        public GridLength HeightDefaultLine { get; }

        public DocumentSchemaManager DocumentSchemaManager { get; }

        /// <summary>
        /// The card of the path choice (A or PRE), when the study's spheres have PRE levels.
        /// </summary>
        public KartaBadaniaChoicePath KartaBadaniaChoicePath { get; protected set; }

        /// <summary>
        /// The profile card, before which the study cards (A, C, D, PRE) stand.
        /// </summary>
        public KartaBadania KartaP { get; protected set; }

        /// <summary>
        /// The cards of the study's path in the order they were made; only the last one can be removed.
        /// </summary>
        public ObservableCollection<ICardRemove> StudyCards { get; } = new ObservableCollection<ICardRemove>();

        public ObservableCollection<KartaP_ResultAge> Results { get; } = new ObservableCollection<KartaP_ResultAge>();

        public Dictionary<string, Age> SphereForNewCardC { get; } = new Dictionary<string, Age>();
        public Dictionary<string, Level> SphereForExtendCardD { get; } = new Dictionary<string, Level>();
        public List<string> SphereForGenerateCardPRE { get; } = new List<string>();

        public ICardAnalysis LastAnalysisCard { get; private set; }
        public string LastAnalysisCardResultInfo { get; private set; }

        public StudyResult AnalysisCardResult
        {
            get => analysisCardResult;
            private set { analysisCardResult = value; OnPropertyChanged(nameof(AnalysisCardResult)); }
        }

        public Age CurrentPrzedzialWiekowy
        {
            get => currentPrzedzialWiekowy;
            private set { currentPrzedzialWiekowy = value; OnPropertyChanged(nameof(CurrentPrzedzialWiekowy)); }
        }

        /// <summary>
        /// The study may extend a sphere on card D (some sphere's definition allows it).
        /// </summary>
        public bool StudyUseCardD => DocumentSchemaManager.CanCreateCardD;

        public badanieDataSet.karta_acDataTable DataTableForKartAC => datasetBadanie.karta_ac;

        /// <summary>
        /// The number the next card C takes.
        /// </summary>
        public int LastNumberCardC => StudyCards.OfType<ICardAnalysis>().Count(x => x.Type == StudyCardTypes.TypeC) + 1;

        public string AnalysisCardNamesStr => string.Join(", ", PrepareCardsListForAnalysis().Select(x => x.Title));

        /// <summary>
        /// The description of the study for card PD: the age level and the cards the study holds.
        /// </summary>
        public string DescriptionStudyForCardPD =>
            CurrentPrzedzialWiekowy == null ? AnalysisCardNamesStr : $"{CurrentPrzedzialWiekowy.AgeName}: {AnalysisCardNamesStr}";

        protected BadanieAC(IBridaZaWindow mainWindow, int hasCommentsAfterSphereNumber, GridLength heightDefaultLine, DocumentOpenMode openMode, int? idBadania)
            : base(mainWindow, idBadania, openMode)
        {
            HasCommentsAfterSphereNumber = hasCommentsAfterSphereNumber;
            HeightDefaultLine = heightDefaultLine;
            DocumentSchemaManager = new DocumentSchemaManager(this);
            int version = -1;
            if (CurrentBadanieRow != null && CurrentBadanieRow.Table.Columns.Contains("badanie_wersja") && CurrentBadanieRow["badanie_wersja"] is int stored)
                version = stored;
            LoadXmlDocumentData(version);

            CreatePrimaryCard();
            UpdateCurrentPrzedzialWiekowy();
            // A birth date typed on the patient's card (a study with no patient yet) gives the age level.
            DateChanged += (s, e) => UpdateCurrentPrzedzialWiekowy();
            if (idBadania.HasValue)
            {
                LoadKartyFromBase();
                AnalysisCards();
            }
            else
                CreateSecondaryCard();
            UpdateViewControls();
        }

        /// <summary>
        /// Creates a card of the study's path of the given kind.
        /// </summary>
        public abstract KartaBadania CreateNewCard(StudyCardTypes type);

        /// <summary>
        /// The study may generate a therapy programme.
        /// </summary>
        public override bool HasTherapyProgram() => false;

        /// <summary>
        /// The failed attempts of the A/C cards' levels, as the programme made from the study takes them.
        /// </summary>
        public virtual TherapyProgram.Models.TherapyCardsList GetResultsForTherapyProgram() =>
            BadanieACAnalysis.ResultsForTherapyProgram(LevelsOfCards(PrepareCardsListForAnalysis()));

        /// <summary>
        /// Reads the ages, categories and spheres of the study type for the version (-1 the current one).
        /// </summary>
        private void LoadXmlDocumentData(int version)
        {
            DocumentSchemaManager.AgeCollection.Ages.Clear();
            DocumentSchemaManager.CategoryCollection.Categories.Clear();
            DocumentSchemaManager.Spheres.Clear();

            using (var ages = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForAgeFile(TypBadania, version), typeof(BadanieAC)))
                DocumentSchemaManager.AgeCollection.AddAges(KDocuments.BridaZa.Schema.DocumentCollection.AgeCollection.Load(ages));
            using (var categories = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForCategoryFile(TypBadania, version), typeof(BadanieAC)))
                DocumentSchemaManager.CategoryCollection.AddCategories(KDocuments.BridaZa.Schema.DocumentCollection.CategoryCollection.Load(categories));
            foreach (string sphereKey in DocumentVersions.GetSphereKeys(TypBadania))
                using (var sphere = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(TypBadania, sphereKey, version, PrefixForAllXMLResourceDocument()), typeof(BadanieAC)))
                    DocumentSchemaManager.Spheres.Add(DalbeBex.Common.Xml.XmlSerialize.Load<Sphere>(sphere));
        }

        /// <summary>
        /// The age level of the child's age on the study date; null when no level holds it.
        /// </summary>
        public void UpdateCurrentPrzedzialWiekowy()
        {
            WiekMetrykalnyAccept();
            CurrentPrzedzialWiekowy = WiekMetryka.BirdDate == null ? null
                : DocumentSchemaManager.AgeCollection.Ages.FirstOrDefault(x => x.IsInInterval(WiekMetryka.WiekMetrykalnyRok, WiekMetryka.WiekMetrykalnyMiesiac));
        }

        /// <summary>
        /// The study row for the patient is made first, then the patient's card takes the patient's
        /// data, whose birth date gives the age level.
        /// </summary>
        public override bool SelectPatient(long idPatient)
        {
            CreateNewBadanieRow(idPatient);
            bool selected = ((KartaBadaniaDaneWymagane)_kartaDaneWymagane).UpdatePatientSelected();
            UpdateCurrentPrzedzialWiekowy();
            return selected;
        }

        /// <summary>
        /// The cards every study of the path holds: the required data, the interview (W), the path
        /// choice when spheres have PRE levels, the profile (P), its description (PD), the therapy
        /// programme's generator when the study leads to one, and the approval.
        /// </summary>
        internal virtual void CreatePrimaryCard()
        {
            _kartaDaneWymagane = new KartaBadaniaDaneWymagane(this, TypBadaniaString + "‑W");
            _listKartyBadania.Add(_kartaDaneWymagane);
            _kartaW = CreateNewCard(StudyCardTypes.TypeW);
            if (_kartaW != null)
                _listKartyBadania.Add(_kartaW);
            if (DocumentSchemaManager.HasPathPRE)
            {
                KartaBadaniaChoicePath = new KartaBadaniaChoicePath(this);
                _listKartyBadania.Add(KartaBadaniaChoicePath);
            }
            KartaP = CreateNewCard(StudyCardTypes.TypeP);
            if (KartaP != null)
                _listKartyBadania.Add(KartaP);
            _kartaPD = CreateNewCard(StudyCardTypes.TypePD);
            if (_kartaPD != null)
                _listKartyBadania.Add(_kartaPD);
            if (HasTherapyProgram())
                _listKartyBadania.Add(new KartaBadaniaGenerujTherapyProgram(this, DocumentTypes.ConvertToTherapy(TypBadania)));
            _listKartyBadania.Add(new KartaBadania(this, "Separator", null, 0));
            _kartaZatwierdzanie = new KartaBadaniaZatwierdzanie(this);
            _listKartyBadania.Add(_kartaZatwierdzanie);
        }

        /// <summary>
        /// The first card of the chosen path: card A, or the PRE card on the PRE path.
        /// </summary>
        public virtual void CreateSecondaryCard()
        {
            if (StudyCards.Count > 0)
                return;
            var type = KartaBadaniaChoicePath?.CurrentPathType == KartaPathType.PathPRE ? StudyCardTypes.TypePreXX : StudyCardTypes.TypeA;
            if (type == StudyCardTypes.TypeA && KartaBadaniaChoicePath != null && KartaBadaniaChoicePath.CurrentPathType == KartaPathType.None)
                return;
            AddStudyCard(CreateNewCard(type));
        }

        /// <summary>
        /// Puts a card of the path at the end of the study cards, before the profile card.
        /// </summary>
        public void AddStudyCard(KartaBadania karta)
        {
            if (karta == null)
                return;
            int pos = KartaP == null ? _listKartyBadania.Count : _listKartyBadania.IndexOf(KartaP);
            if (pos < 0)
                pos = _listKartyBadania.Count;
            _listKartyBadania.Insert(pos, karta);
            if (karta is ICardRemove removable)
                StudyCards.Add(removable);
            OnPropertyChanged(nameof(KartyBadania));
        }

        /// <summary>
        /// Takes a card of the path out of the study.
        /// </summary>
        public void RemoveStudyCard(KartaBadania karta)
        {
            _listKartyBadania.Remove(karta);
            if (karta is ICardRemove removable)
                StudyCards.Remove(removable);
            OnPropertyChanged(nameof(KartyBadania));
        }

        /// <summary>
        /// Removes every card of the path, the last made first (a new path choice starts again).
        /// </summary>
        public void RemoveStudyCards()
        {
            foreach (var card in StudyCards.Reverse().ToList())
            {
                card.Remove();
                if (card is KartaBadania karta)
                    RemoveStudyCard(karta);
            }
            StudyCards.Clear();
            AnalysisCards();
        }

        /// <summary>
        /// Loads the fixed cards, then the cards of the path as the study holds them: A, the C cards
        /// in their order, the PRE card and D.
        /// </summary>
        public override void LoadKartyFromBase()
        {
            base.LoadKartyFromBase();
            string code = TypBadaniaString.ToUpper();
            var karta_main = TableFragmentKartaMain.Where(x => x.RowState != DataRowState.Deleted).OrderBy(x => x.id).ToList();
            using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                foreach (var row in karta_main.Where(x => (x["typ_karty"] as string)?.Trim() == code + "-A" || (x["typ_karty"] as string)?.Trim() == code + "-C"))
                {
                    new karta_acTableAdapter { Connection = use.Connection, ClearBeforeFill = false }.FillByIdKarty(DataTableForKartAC, row.id);
                    new karta_extensionTableAdapter { Connection = use.Connection, ClearBeforeFill = false }.FillByIdKarty(datasetBadanie.karta_extension, row.id);
                }
            foreach (var row in karta_main)
            {
                string typ = (row["typ_karty"] as string)?.Trim();
                KartaBadania karta = null;
                if (typ == code + "-A" && !StudyCards.OfType<ICardAnalysis>().Any(x => x.Type == StudyCardTypes.TypeA))
                {
                    karta = CreateNewCard(StudyCardTypes.TypeA);
                    karta?.LoadCardFromBase();
                }
                else if (typ == code + "-C")
                {
                    karta = CreateNewCard(StudyCardTypes.TypeC);
                    (karta as KartaBadaniaCanRemove)?.LoadCardFromBaseById(row.id);
                }
                else if (typ == code + "-D" && !StudyCards.OfType<ICardAnalysis>().Any(x => x.Type == StudyCardTypes.TypeD))
                {
                    karta = CreateNewCard(StudyCardTypes.TypeD);
                    karta?.LoadCardFromBase();
                }
                else if (typ == KartaBadaniaKartaPreXX.GetCardCode(this) && !StudyCards.Any(x => x is ICardAnalysisTypePRE))
                {
                    karta = CreateNewCard(StudyCardTypes.TypePreXX);
                    karta?.LoadCardFromBase();
                }
                AddStudyCard(karta);
            }
            if (KartaBadaniaChoicePath != null && StudyCards.Count > 0)
                KartaBadaniaChoicePath.SetPath(StudyCards.Any(x => x is ICardAnalysisTypePRE) ? KartaPathType.PathPRE : KartaPathType.PathA);
        }

        /// <summary>
        /// Saves the study and its cards, then the sphere rows of the A/C cards and the cards'
        /// comments (karta_extension), which took the ids the database gave the new cards.
        /// </summary>
        protected override bool SaveBadanieToBaseOverride(bool showMessage = true)
        {
            if (!base.SaveBadanieToBaseOverride(showMessage))
                return false;
            using (var use = DatabaseProvider.DatabaseUseFactory.Use())
            {
                new karta_acTableAdapter { Connection = use.Connection }.Update(DataTableForKartAC);
                new karta_extensionTableAdapter { Connection = use.Connection }.Update(datasetBadanie.karta_extension);
            }
            return true;
        }

        public override DataRowView CreateNewBadanieRow(long? idPatient = null)
        {
            DataRowView row = base.CreateNewBadanieRow(idPatient);
            AnalysisCards();
            return row;
        }

        /// <summary>
        /// The cards the analysis reads: the A and C cards in the order they were made.
        /// </summary>
        public List<ICardAnalysis> PrepareCardsListForAnalysis()
        {
            return StudyCards.OfType<ICardAnalysisTypeAC>().Cast<ICardAnalysis>().ToList();
        }

        /// <summary>
        /// The spheres' levels as the cards A/C give them, the last card first.
        /// </summary>
        private IEnumerable<Level> LevelsOfCards(IEnumerable<ICardAnalysis> cards)
        {
            foreach (var card in cards.Reverse())
                if (card is ICardAnalysisTypeAC ac)
                    foreach (var level in ac.Levels)
                        yield return level;
        }

        /// <summary>
        /// Reads the filled A/C cards: each sphere's last level says whether the sphere is done (P),
        /// goes an age level down (N: a card C, or card D below the lowest level), may go an age level
        /// up (W), or needs its PRE card (no attempt passed on a sphere with PRE levels).
        /// </summary>
        public override void AnalysisCards()
        {
            SphereForNewCardC.Clear();
            SphereForExtendCardD.Clear();
            SphereForGenerateCardPRE.Clear();
            LastAnalysisCardResultInfo = null;

            var cards = PrepareCardsListForAnalysis();
            LastAnalysisCard = cards.LastOrDefault();
            if (StudyCards.Any(x => x is ICardAnalysisTypePRE) && cards.Count == 0)
            {
                AnalysisCardResult = StudyResult.FillPRE;
                return;
            }
            if (LastAnalysisCard == null)
            {
                AnalysisCardResult = StudyResult.NoCard;
                return;
            }
            var levels = LevelsOfCards(cards).ToList();
            var levelsForNewCardC = new Dictionary<string, Level>();
            AnalysisCardResult = BadanieACAnalysis.AnalysisLevels(levels, LastAnalysisCard is ICardAnalysisTypeAC last ? last.Levels : new List<Level>(),
                levelsForNewCardC, SphereForExtendCardD, SphereForGenerateCardPRE, out string info);
            foreach (var lower in levelsForNewCardC)
                SphereForNewCardC[lower.Key] = lower.Value.GetAge();
            LastAnalysisCardResultInfo = info;
            if (AnalysisCardResult == StudyResult.NeedUsePathPRE || AnalysisCardResult == StudyResult.NeedCanCardPRE)
                if (StudyCards.Any(x => x is ICardAnalysisTypePRE))
                    AnalysisCardResult = StudyResult.FillPRE;
        }

        /// <summary>
        /// Before a card shows, the analysis is read again, a card of a study with its row gets its
        /// own rows, and the profile of a study that needs a next card (C, or PRE) offers to make it.
        /// </summary>
        public override void ShowKartaBadania(KartaBadania karta)
        {
            if (karta != null && CurrentBadanieRow != null && !IsPreviewMode && karta.KartaMainRowView == null && karta.CreateDBData())
                (karta as KartaBadaniaCanRemove)?.PrepareLevel();
            AnalysisCards();
            SetReadOnlyResultForAnalysisCards();
            base.ShowKartaBadania(karta);
            if (karta != null && karta == KartaP && CanSave && NextCardType() != null)
                ChangeBadanieContent(new BCC_CreateNewCard(this, "Nowa karta", NextCardQuestion(), new Prism.Commands.DelegateCommand(CreateNextCard))
                {
                    LastAnalysisCardName = LastAnalysisCard?.Title
                });
        }

        /// <summary>
        /// The card the analysis asks for: a card C of the spheres of a low result, or the PRE card of
        /// the spheres with no attempt passed (when the study has none yet).
        /// </summary>
        private StudyCardTypes? NextCardType()
        {
            switch (AnalysisCardResult)
            {
                case StudyResult.OnlyNewCardC:
                case StudyResult.NeedCanCardPRE:
                    return StudyCardTypes.TypeC;
                case StudyResult.NeedUsePathPRE:
                    return StudyCards.Any(x => x is ICardAnalysisTypePRE) ? null : StudyCardTypes.TypePreXX;
                default:
                    return null;
            }
        }

        private string NextCardQuestion() => NextCardType() == StudyCardTypes.TypeC
            ? $"Czy chcesz utworzyć kartę {TypBadaniaString.ToUpper()}-C sfer: {string.Join(", ", SphereForNewCardC.Keys)}?"
            : $"Czy chcesz utworzyć karty PRE sfer: {string.Join(", ", SphereForGenerateCardPRE)}?";

        /// <summary>
        /// Makes the card the analysis asks for, puts it before the profile and shows it.
        /// </summary>
        public void CreateNextCard()
        {
            var type = NextCardType();
            if (type == null)
                return;
            var karta = CreateNewCard(type.Value);
            AddStudyCard(karta);
            ShowKartaBadania(karta);
        }

        /// <summary>
        /// Only the last card of the path keeps its results editable.
        /// </summary>
        public void SetReadOnlyResultForAnalysisCards()
        {
            var cards = StudyCards.OfType<KartaBadania>().ToList();
            for (int i = 0; i < cards.Count; i++)
                cards[i].CanEditResult = i == cards.Count - 1;
        }

        /// <summary>
        /// The profile's rows: one per age level some card tested, the oldest first, with each
        /// sphere's level at that age (the latest card's when two cards tested it).
        /// </summary>
        public void PrepareResultsToShow(Dictionary<string, string> dictionary)
        {
            Results.Clear();
            var levels = LevelsOfCards(PrepareCardsListForAnalysis()).ToList();
            foreach (var age in DocumentSchemaManager.AgeCollection.Ages.Reverse())
            {
                var atAge = levels.Where(x => x.Age == age.AgeCodeName).ToList();
                if (atAge.Count == 0)
                    continue;
                var result = new KartaP_ResultAge(atAge[0]) { Badanie = this };
                foreach (var sphereType in dictionary.Keys)
                    result.Spheres.Add(new KartaP_ResultSphere(sphereType) { Level = atAge.FirstOrDefault(x => x.FindParent<Sphere>()?.Type == sphereType) });
                Results.Add(result);
            }
        }
    }
}
