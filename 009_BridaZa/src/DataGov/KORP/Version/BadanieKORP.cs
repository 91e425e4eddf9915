using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BridaZa.DataGov.General.Primitive;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.DataGov.KORP.Elementy.Constans;
using BridaZa.DataGov.KORP.Interface;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.ElementySystemu.XMLDictionary;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using DalbeBex.Common.Xml;

namespace BridaZa.DataGov.KORP.Version
{
    /// <summary>
    /// The KORP study stored by a program version below 5. Its fixed cards (W, P, PD, approval, O) and the
    /// child's age level are the newer study's; its analysis cards are the older ones, stored as KP-A, KP-C
    /// (numbered), KP-D with their rows in karta_korp_ac (A, C) and karta_korp_pre_a_g (D), and its PRE cards
    /// (KP-PRE/A-G, one karta_main and karta_korp_pre_a_g row a sphere, and KP-PRE/P with karta_korp_pre_p),
    /// over the sphere definitions of DefinicjeSferKartKORP_ABC. The older rule (BadanieKORPAnalysis) reads them.
    /// </summary>
    public class BadanieKORP : BridaZa.DataGov.BadanieKORP
    {
        private readonly Dictionary<char, KorpSfera> _sfery = new Dictionary<char, KorpSfera>();
        private readonly List<KartaBadania> _kartyAnalizy = new List<KartaBadania>();
        private KartaBadaniaKORPPREP _kartaPREP;

        public BadanieKORP(IBridaZaWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Enabled, int? idBadania = null)
            : base(mainWindow, OpenInReadOnly, idBadania)
        {
        }

        public XMLDictionary XMLDictionary { get; } = new XMLDictionary();

        public badanieDataSet.karta_korp_acDataTable tableFragmentKartaKorpAC => datasetBadanie.karta_korp_ac;

        /// <summary>
        /// The child's age level (1 the youngest … 13, PoziomWiekowyKORP), -1 when none holds the age.
        /// </summary>
        public int CurrentPrzedzialWiekowyInt => PoziomWiekowyKORP.ConvertStringToInt(CurrentPrzedzialWiekowy?.AgeCodeName);

        public new KORP_AnalysisResult AnalysisCardResult { get; private set; }
        public new string LastAnalysisCardResultInfo { get; private set; }
        public string LastAnalysisCardTitle { get; private set; }

        /// <summary>
        /// The spheres a new card C tests, with the age level it tests them at.
        /// </summary>
        public Dictionary<char, string> SferyForKorpC { get; } = new Dictionary<char, string>();

        /// <summary>
        /// The spheres card D examines further, with the card A/C of their result.
        /// </summary>
        public Dictionary<char, IKorpAC> SferyForKorpD { get; } = new Dictionary<char, IKorpAC>();

        public List<char> SferyForKorpPREAG { get; } = new List<char>();

        /// <summary>
        /// The stage of a sphere's definition at an age level.
        /// </summary>
        public KorpAbility GetAbility(char sfera, string age, int version)
        {
            if (!_sfery.TryGetValue(sfera, out var definicja))
                using (var stream = DocumentVersions.StreamFromResource("Resources/DefinicjeKart/DefinicjeSferKartKORP_ABC/" + XMLDictionary.GetKorpXmlFilename(sfera, version), typeof(BadanieKORP)))
                    _sfery[sfera] = definicja = XmlSerialize.Load<KorpSfera>(stream);
            return definicja.GetAbility(age, version);
        }

        /// <summary>
        /// The first study date at which the child is of the current age level; null without one.
        /// </summary>
        public DateTime? MinimalnaDataDlaGrupyWiekowej()
        {
            var age = CurrentPrzedzialWiekowy;
            if (age == null || WiekMetryka.BirdDate == null)
                return null;
            return age.ShowInYear ? WiekMetryka.BirdDate.Value.AddYears(age.From) : WiekMetryka.BirdDate.Value.AddMonths(age.From);
        }

        /// <summary>
        /// The last study date at which the child is of the current age level; null without one.
        /// </summary>
        public DateTime? MaksymalnaDataDlaGrupyWiekowej()
        {
            var age = CurrentPrzedzialWiekowy;
            if (age == null || WiekMetryka.BirdDate == null)
                return null;
            int next = Math.Max(age.From, age.To) + 1;
            return (age.ShowInYear ? WiekMetryka.BirdDate.Value.AddYears(next) : WiekMetryka.BirdDate.Value.AddMonths(next)).AddDays(-1);
        }

        /// <summary>
        /// The path the study took: PRE while it holds a PRE card and no card A/C.
        /// </summary>
        public BridaZa.DataGov.BadanieKORPSciezka GetWybranaSciezka()
        {
            bool pre = TableFragmentKartaMain.Any(x => x.RowState != DataRowState.Deleted && x.typ_karty.Trim() == "KP-PRE/A-G");
            if (!pre)
                return BridaZa.DataGov.BadanieKORPSciezka.SciezkaKORP;
            return KartyAC().Count > 0 ? BridaZa.DataGov.BadanieKORPSciezka.SciazkaKORPplusPre : BridaZa.DataGov.BadanieKORPSciezka.SciezkaKORPPre;
        }

        public override KartaBadania CreateNewCard(StudyCardTypes type)
        {
            switch (type)
            {
                case StudyCardTypes.TypeA:
                    return new KartaBadaniaKORPA(this);
                case StudyCardTypes.TypeC:
                    var kartaC = new KartaBadaniaKORPC(this, _kartyAnalizy.OfType<KartaBadaniaKORPC>().Count() + 1);
                    kartaC.SetListaSfer(SferyForKorpC);
                    return kartaC;
                case StudyCardTypes.TypeD:
                    return new KartaBadaniaKORPD(this);
                case StudyCardTypes.TypePreXX:
                    return new KartaBadaniaKORPPREAG(this);
                default:
                    return base.CreateNewCard(type);
            }
        }

        /// <summary>
        /// The path choice makes card A, or the PRE card, as the older study does (TaskUaktywnijSciezkeKORP,
        /// TaskUaktywnijSciezkeKORP_PRE).
        /// </summary>
        public override void CreateSecondaryCard()
        {
            if (KartaBadaniaChoicePath?.CurrentPathType == KartaPathType.PathA)
                TaskUaktywnijSciezkeKORP();
            else if (KartaBadaniaChoicePath?.CurrentPathType == KartaPathType.PathPRE)
                TaskUaktywnijSciezkeKORP_PRE();
            else
                base.CreateSecondaryCard();
        }

        /// <summary>
        /// After the fixed cards, the stored cards A, C, D and PRE with the study's karta_korp_ac rows; card D
        /// and the PRE cards (A-G, then P) stand after them in any case, as they tell whether the study needs them.
        /// </summary>
        public override void LoadKartyFromBase()
        {
            base.LoadKartyFromBase();
            using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                new karta_korp_acTableAdapter { Connection = use.Connection }.FillByIdBadania(tableFragmentKartaKorpAC, IdBadania);
            var storedCards = BadanieKORPAnalysis.StoredAnalysisCards(TableFragmentKartaMain);
            foreach (var stored in storedCards)
            {
                var karta = CreateNewCard(stored.Key);
                if (karta is KartaBadaniaKORPC kartaC)
                    kartaC.LoadCard_C_FromBase(stored.Value);
                else
                    karta.LoadCardFromBase();
                DodajKarteAnalizy(karta);
            }
            if (!_kartyAnalizy.Any(x => x is KartaBadaniaKORPD))
                DodajKarteAnalizy(CreateNewCard(StudyCardTypes.TypeD));
            if (GetKartaBadaniaKORP_PRE_AG() == null)
                DodajKarteAnalizy(CreateNewCard(StudyCardTypes.TypePreXX));
            _kartaPREP = new KartaBadaniaKORPPREP(this);
            _kartaPREP.LoadCardFromBase();
            DodajKarteAnalizy(_kartaPREP);
            // A study that holds its cards keeps the path they took (its cards are not the newer study's,
            // whose load sets it), so the path card doesn't offer a choice that would drop them.
            if (KartaBadaniaChoicePath != null && storedCards.Count > 0)
                KartaBadaniaChoicePath.SetPath(GetWybranaSciezka() == BridaZa.DataGov.BadanieKORPSciezka.SciezkaKORPPre ? KartaPathType.PathPRE : KartaPathType.PathA);
        }

        /// <summary>
        /// A card A or C goes before card D and the PRE cards, these after the others, all before the profile.
        /// </summary>
        private void DodajKarteAnalizy(KartaBadania karta)
        {
            var kartaD = karta is IKorpAC ? _kartyAnalizy.FirstOrDefault(x => !(x is IKorpAC)) : null;
            if (kartaD == null)
                AddStudyCard(karta);
            else
            {
                _listKartyBadania.Insert(_listKartyBadania.IndexOf(kartaD), karta);
                OnPropertyChanged(nameof(KartyBadania));
            }
            _kartyAnalizy.Insert(kartaD == null ? _kartyAnalizy.Count : _kartyAnalizy.IndexOf(kartaD), karta);
        }

        /// <summary>
        /// The cards the older rule reads: the cards A and C in the order they were made.
        /// </summary>
        public new List<KartaBadania> PrepareCardsListForAnalysis()
        {
            return _kartyAnalizy.Where(x => x is IKorpAC).ToList();
        }

        /// <summary>
        /// The study's PRE card of the spheres A-G.
        /// </summary>
        public KartaBadaniaKORPPREAG GetKartaBadaniaKORP_PRE_AG()
        {
            return _kartyAnalizy.OfType<KartaBadaniaKORPPREAG>().FirstOrDefault();
        }

        /// <summary>
        /// The card the study goes on with after its PRE cards: card A on the PRE path; else the card the
        /// analysis of the cards A/C asks for (C, D), or the profile.
        /// </summary>
        public string GetNameForCardAfterPre()
        {
            if (GetWybranaSciezka() == BridaZa.DataGov.BadanieKORPSciezka.SciezkaKORPPre)
                return "KORP-A";
            if (SferyForKorpC.Count > 0)
                return "KORP-C";
            return SferyForKorpD.Count > 0 ? "KORP-D" : "KORP-P";
        }

        /// <summary>
        /// The cards A and C that hold their row, in the order they were made.
        /// </summary>
        private List<KartaBadania> KartyAC()
        {
            return _kartyAnalizy.Where(x => x is IKorpAC && x.DbKartaMainRow != null
                && KartaBadania.FindRowView(tableFragmentKartaKorpAC.DefaultView, "id_karty", x.DbKartaMainRow.id) != null).ToList();
        }

        /// <summary>
        /// Reads the cards A and C by the older rule.
        /// </summary>
        public override void AnalysisCards()
        {
            SferyForKorpC.Clear();
            SferyForKorpD.Clear();
            SferyForKorpPREAG.Clear();
            var karty = KartyAC();
            var sferyForKorpD = new Dictionary<char, int>();
            AnalysisCardResult = BadanieKORPAnalysis.AnalysisCards(
                karty.Select(x => KartaBadania.FindRowView(tableFragmentKartaKorpAC.DefaultView, "id_karty", x.DbKartaMainRow.id)).ToList(),
                (sfera, age) => GetAbility(sfera, age, -1), SferyForKorpC, sferyForKorpD, SferyForKorpPREAG, out string info);
            LastAnalysisCardResultInfo = info;
            LastAnalysisCardTitle = karty.LastOrDefault()?.Title;
            foreach (var sfera in sferyForKorpD)
                SferyForKorpD[sfera.Key] = (IKorpAC)karty[sfera.Value];
            if (AnalysisCardResult == KORP_AnalysisResult.NoCard && GetWybranaSciezka() == BridaZa.DataGov.BadanieKORPSciezka.SciezkaKORPPre)
                AnalysisCardResult = KORP_AnalysisResult.FillPRE;
        }

        /// <summary>
        /// The failed attempts of the cards A and C by the older rule, as the programme made from the study
        /// takes them (the inherited one reads the newer cards, which this study has none of).
        /// </summary>
        public override TherapyProgram.Models.TherapyCardsList GetResultsForTherapyProgram() =>
            BadanieKORPAnalysis.ResultsForTherapyProgram(
                KartyAC().Select(x => KartaBadania.FindRowView(tableFragmentKartaKorpAC.DefaultView, "id_karty", x.DbKartaMainRow.id)),
                (sfera, age) => GetAbility(sfera, age, -1));

        /// <summary>
        /// Only the last card A/C keeps its results editable, and none once card D or the PRE card is made
        /// from them.
        /// </summary>
        public void SetCanEditForAnalysisCards()
        {
            var karty = _kartyAnalizy.Where(x => x is IKorpAC).ToList();
            bool kartaD = _kartyAnalizy.Any(x => x is KartaBadaniaKORPD && x.KartaMainRowView != null)
                || GetWybranaSciezka() == BridaZa.DataGov.BadanieKORPSciezka.SciazkaKORPplusPre;
            for (int i = 0; i < karty.Count; i++)
                karty[i].CanEditResult = i == karty.Count - 1 && !kartaD;
        }

        /// <summary>
        /// The profile of a study whose analysis asks for a card C offers to make it.
        /// </summary>
        public override void ShowKartaBadania(KartaBadania karta)
        {
            base.ShowKartaBadania(karta);
            if (karta != null && karta == KartaP && CanSave && SferyForKorpC.Count > 0)
                ChangeBadanieContent(new BCC_CreateNewCard(this, "Wygeneruj KORP-C",
                    $"Czy chcesz utworzyć kartę KORP-C sfer: {string.Join(", ", SferyForKorpC.Keys)}?", _ => TaskUtworzKarteKORPC())
                {
                    LastAnalysisCardName = LastAnalysisCardTitle
                });
        }

        private void TaskUtworzKarteKORPC()
        {
            var karta = CreateNewCard(StudyCardTypes.TypeC);
            DodajKarteAnalizy(karta);
            SetCanEditForAnalysisCards();
            ShowKartaBadania(karta);
        }

        /// <summary>
        /// The KORP-A path replaces the PRE path: the PRE cards' rows go (their rows with them), and card A is
        /// made when the study has none, and shown.
        /// </summary>
        public void TaskUaktywnijSciezkeKORP()
        {
            GetKartaBadaniaKORP_PRE_AG()?.Delete();
            _kartaPREP?.Delete();
            var kartaA = _kartyAnalizy.FirstOrDefault(x => x is KartaBadaniaKORPA);
            if (kartaA == null)
            {
                kartaA = CreateNewCard(StudyCardTypes.TypeA);
                DodajKarteAnalizy(kartaA);
            }
            ShowKartaBadania(kartaA);
        }

        /// <summary>
        /// The KORP-PRE path replaces the KORP path: the cards A and C go with their rows, and the PRE card is
        /// made for every sphere and shown.
        /// </summary>
        public void TaskUaktywnijSciezkeKORP_PRE()
        {
            foreach (var karta in PrepareCardsListForAnalysis())
            {
                karta.Delete();
                _kartyAnalizy.Remove(karta);
                RemoveStudyCard(karta);
            }
            SferyForKorpPREAG.Clear();
            UtworzKartePRE();
        }

        /// <summary>
        /// The KORP path goes on with the PRE card of the spheres the analysis of the cards A/C sent to it;
        /// the cards A/C stay, their results locked.
        /// </summary>
        public void TaskUaktywnijSciezkeKORP_I_KORP_PRE(object sender, System.Windows.RoutedEventArgs e)
        {
            UtworzKartePRE();
        }

        /// <summary>
        /// The PRE card makes its spheres' rows as it builds its document, and is shown.
        /// </summary>
        private void UtworzKartePRE()
        {
            var kartaPRE = GetKartaBadaniaKORP_PRE_AG();
            kartaPRE.Dokument = null;
            kartaPRE.PrepareDocument();
            SetCanEditForAnalysisCards();
            ShowKartaBadania(kartaPRE);
        }

        /// <summary>
        /// Saves the study and its cards, then the rows of the cards A and C, which took the ids the database
        /// gave the new cards.
        /// </summary>
        protected override bool SaveBadanieToBaseOverride(bool showMessage = true)
        {
            if (!base.SaveBadanieToBaseOverride(showMessage))
                return false;
            using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                new karta_korp_acTableAdapter { Connection = use.Connection }.Update(tableFragmentKartaKorpAC);
            return true;
        }
    }
}
