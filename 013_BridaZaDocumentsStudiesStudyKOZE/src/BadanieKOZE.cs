/*
 * Drives one KOZE study: it builds the study's ordered card list, loads the age and sphere schema
 * for the study's version, and swaps placeholder "generate" cards for real cards as the study
 * moves forward. A new study starts with the required-data, W, generate-OW, generate-OS, P and
 * approval cards. Choosing an age band replaces generate-OW with the KOZE-OW card, and the
 * analysis of that card's results decides which KOZE-OS cards go in just before P. Once any OS
 * card exists, the OW results are locked and generate-OS is dropped. Reopening rebuilds this
 * layout from stored fragments and the karta_ac and karta_koze_os tables. Blank printable cards
 * are listed by code, and PreparePrintCard turns those codes back into cards with a matching age.
 */
using DalbeBex.Common;
using DalbeBex.Common.Interfaces;
using DalbeBex.Common.Xml;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;
using KDocuments.BridaZa.Schema;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Documents.Studies.StudyKOZE.Cards;
using BridaZa.Documents.Studies.StudyKOZE.Cards.CardOW;
using BridaZa.Documents.Studies.StudyKOZE.Cards.Template;
using BridaZa.Documents.Studies.StudyKOZE.Converters;
using BridaZa.Documents.Studies.StudyKOZE.Resources.Language;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static BridaZa.Database.Patients;

namespace BridaZa.Documents.Studies.StudyKOZE {

    /// <summary>
    /// Klasa odpowiada za definiowanie badania, jego kolejnych kart i odpowiadającym im interfejsom. Jest to centralna klasa wykorzystywana do całości badania KOZE.
    /// </summary>
    public class BadanieKOZE : BadanieViewModel {
        /// <summary>
        /// Przycisk generowania kart OS-osi
        /// </summary>
        private ICommand GenerateNewCardCommand;
        /// <summary>
        /// Info note shown on the KZ-OW card while its results cannot be edited. It is built once,
        /// on first need, and then reused, so its text lists the OS card titles as they were at
        /// that moment.
        /// </summary>
        private KartaElementPomocy _helpNoEdit = null!;

        internal KartaBadaniaDaneWymagane _kartaDaneWym { get; private set; }
        internal KartaBadaniaKartaW _kozeW { get; private set; }
        internal KartaBadaniaKOZEOW _kozeOW { get; private set; }
        internal KartaBadaniaKOZEP _kozeP { get; private set; }
        /// <summary>
        /// Placeholder card whose panel lets the user pick an age band. CreateKOZEOW puts the real
        /// KOZE-OW card in its place.
        /// </summary>
        internal KartaBadania _generujOW { get; private set; }
        /// <summary>
        /// Placeholder card that shows the result analysis and offers to create the OS cards. It is
        /// removed once OS cards exist or the study is no longer new.
        /// </summary>
        internal KartaBadania _generujOS { get; private set; }
        /// <summary>
        /// OS cards currently in the study, in the order they were inserted before _kozeP.
        /// UpdateKarty uses a non-empty list as the signal to lock the OW card.
        /// </summary>
        internal List<KartaBadaniaKOZEOS> _kartyOS { get; private set; }
        internal KartaBadaniaZatwierdzanie _kartaZatwierdzanie { get; private set; }
        /// <summary>
        /// Klasa odpowiadająca za definiowanie kart i odpowiadającym im interfejam na podstawie wczytanego pliku .xml
        /// </summary>
        public DocumentSchemaManager DocumentSchemaManager { get; private set; }
        /// <summary>
        /// Typed view of the karta_koze_os table. It is null when there is no dataset or when the
        /// table is not of that typed class.
        /// </summary>
        public badanieDataSet.karta_koze_osDataTable KOZE_OSDataTable => datasetBadanie?.Tables["karta_koze_os"] as badanieDataSet.karta_koze_osDataTable;

        /// <summary>
        /// Replaces DocumentSchemaManager with a fresh one and fills it from embedded resources.
        /// The ages come from the single age file for this study type and version. Each key from
        /// GetSphereKeys gives one Sphere, added in key order. Each stream is disposed before the
        /// next resource is opened.
        /// </summary>
        private void LoadXmlDocumentData(int version) {
            DocumentSchemaManager = new DocumentSchemaManager(this);

            using (var streamWiek = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForAgeFile(TypBadania, version), this.GetType())) {
                AgeCollection ageC = AgeCollection.Load(streamWiek);
                DocumentSchemaManager.AgeCollection.AddAges(ageC);
            }

            foreach (var z in DocumentVersions.GetSphereKeys(TypBadania)) {
                using (var streamSfer = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(TypBadania, z, version, PrefixForAllXMLResourceDocument()), this.GetType())) {
                    Sphere sfera = XmlSerialize.Load<Sphere>(streamSfer);
                    DocumentSchemaManager.Spheres.Add(sfera);
                }
            }
        }

        /// <summary>
        /// The cards are created before the schema is loaded, so all placeholders exist whichever
        /// branch runs. Date_Changed is subscribed last, so date changes made while loading do not
        /// trigger the recalculation.
        /// </summary>
        public BadanieKOZE(IBridaZaWindow mainWindow, DocumentOpenMode OpenInReadOnly = 0, int? idBadania = null)
            : base(mainWindow, idBadania, OpenInReadOnly) {
            GenerateNewCardCommand = new DelegateCommand(GenerateNewCardExecute);
            WiekMetryka.ShowWiekMetrykalny = new ShowDaneWymaganeWiek(3, 0);
            CreateCard();

            if (idBadania == null) {

                // A new study has no stored version and is loaded with the fixed version argument
                // -2, the same one FillCardForEmptyPrint uses.
                LoadXmlDocumentData(-2);

                ShowKartaBadania(_kartaDaneWym);
            }
            else {
                // A saved study reuses the schema version stored in its row, so reopening it keeps
                // the layout it was created with.
                LoadXmlDocumentData((int)CurrentBadanieRow["badanie_wersja"]);

                LoadKartyFromBase();
                ShowKartaBadania(_kartaDaneWym);
            }

            UpdateViewControls();
            DateChanged += Date_Changed;
        }

        /// <summary>
        /// Metoda tworząca karty badania
        /// </summary>
        private void CreateCard() {
            // Cards are added in display order: required data, W, generate-OW, generate-OS, P,
            // approval. Later inserts rely on this order, because OW takes generate-OW's slot and
            // OS cards go just before P.
            _kartaDaneWym = new KartaBadaniaDaneWymagane(this, "KOZE‑OW");
            _kartaDaneWym.OnCanLeave += kartaDaneWym_OnCanLeave;
            _listKartyBadania.Add(_kartaDaneWym);

            _kozeW = new KartaBadaniaKartaW(this);
            _listKartyBadania.Add(_kozeW);

            _generujOW = new KartaBadania(this, "Generuj", "GENERUJ KOZE‑OW", 0);
            _generujOW.OnBeforeShow += _generujOW_OnBeforeShow;
            _listKartyBadania.Add(_generujOW);

            _generujOS = new KartaBadania(this, "Generuj", "GENERUJ KOZE‑OS", 0);
            _generujOS.OnBeforeShow += _generuj_OnBeforeShow;
            _listKartyBadania.Add(_generujOS);

            _kozeP = new KartaBadaniaKOZEP(this);
            _listKartyBadania.Add(_kozeP);

            _kartaZatwierdzanie = new KartaBadaniaZatwierdzanie(this);
            _listKartyBadania.Add(_kartaZatwierdzanie);

            ShowKartaBadania(_kartaDaneWym);

            _kartyOS = new List<KartaBadaniaKOZEOS>();
        }

        public override DocumentType TypBadania => DocumentType.KOZE;

        public DalbeBex.Common.WiekMetrykalny KozeWiekMetryka { get; private set; }

        /// <summary>
        /// Maps an age-band number to a synthetic age whose study date is now (database UTC) and
        /// whose birth date is set back from it: 1 gives 5 months, 2 gives 1 year 6 months, 3 gives
        /// 8 years and 4 gives 13 years. Any other value, including 0, clears KozeWiekMetryka to
        /// null. For example, value 2 with today 15 March yields a birth date of 15 September of
        /// the year before last.
        /// </summary>
        public void SetKozeWiekMetryka(int value) {
            var todatDate = DatabaseProvider.GetUTCDateTime();

            switch (value) {
            default:
                KozeWiekMetryka = null;
                break;
            case 1:
                KozeWiekMetryka = new WiekMetrykalny(todatDate.AddMonths(-5), todatDate);
                break;
            case 2:
                KozeWiekMetryka = new WiekMetrykalny(todatDate.AddYears(-1).AddMonths(-6), todatDate);
                break;
            case 3:
                KozeWiekMetryka = new WiekMetrykalny(todatDate.AddYears(-8), todatDate);
                break;
            case 4:
                KozeWiekMetryka = new WiekMetrykalny(todatDate.AddYears(-13), todatDate);
                break;
            }
        }

        /// <summary>
        /// Metoda odpowiadająca za generowanie  BadanieContenta, tj. panelu do generowania karty KOZEOW
        /// </summary>
        /// <param name="sender"></param>
        private void _generujOW_OnBeforeShow(object sender) {
            // A new panel is built each time the card is about to show. The click handler is
            // attached to this instance, and its DefaultSelect is read back when the button is
            // pressed.
            var genKOZEOW = new BCC_GenKOZEOW(this) {
                TitleText = "Wybierz przedział wiekowy dziecka, dla którego zostanie wygenerowana karta KOZE‑OW.",
                ButtonText = "Wygeneruj KOZE‑OW",
            };
            genKOZEOW.DataContext = PoziomWiekowyKOZE.GetPeriod();

            var g = genKOZEOW;

            g.btWygenerujKOZEOW.Click += btWygenerujKOZEOW_Click;

            _generujOW.BadanieContent = g;

            // A default band is preselected only when both the birth date and the study date are
            // known. Otherwise the panel keeps its own initial selection.
            if (!WiekMetryka.BirdDate.HasValue || !WiekMetryka.StudyDate.HasValue) {
                return;
            }

            g.DefaultSelect = PoziomWiekowyKOZE.PrzedzialWiekowy(WiekMetryka);
        }

        /// <summary>
        /// Zdarzenie obsługujące przycisk generowania kart KOZEOW
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btWygenerujKOZEOW_Click(object sender, RoutedEventArgs e) {
            // The click must come from a panel of the generate-OW kind currently shown as
            // BadanieContent, because its DefaultSelect supplies the age band used below.
            if (!(BadanieContent is BCC_GenKOZEOW)) {
                System.Windows.MessageBox.Show("Wystąpił błąd przy próbie generowania KOZE-OW.");
                return;
            }

            CreateKOZEOW();
            // The new card gets its rows before it is shown, as its document binds them.
            CreateKartyDBData(_kozeOW);
            // The chosen band sets KozeWiekMetryka, which stays tied to the band rather than to
            // the patient's real dates.
            SetKozeWiekMetryka(((BCC_GenKOZEOW)BadanieContent).DefaultSelect);

            ShowKartaBadania(_kozeOW);
        }

        /// <summary>
        /// The KOZE-OW card is inserted at the placeholder's index and the placeholder is then
        /// removed, so the OW card sits exactly where generate-OW was. The property notification
        /// makes bound views re-read the card list.
        /// </summary>
        private void CreateKOZEOW() {
            _kozeOW = new KartaBadaniaKOZEOW(this);
            _listKartyBadania.Insert(_listKartyBadania.IndexOf(_generujOW), _kozeOW);
            _listKartyBadania.Remove(_generujOW);
            OnPropertyChanged(nameof(KartyBadania));
        }

        /// <summary>
        /// Metoda odpowiadająca za analizę wyników na kartach KOZEOW
        /// </summary>
        /// <returns></returns>
        internal ResultAnalyse ResultAnalyse() {
            // Before any OW card exists, a default-constructed result is returned instead of an
            // analysis.
            if (_kozeOW == null) {
                return new ResultAnalyse();
            }
            return _kozeOW.AnalizujWyniki();
        }

        private void _generuj_OnBeforeShow(object sender) {
            var title = LanguageDict.GetText(Dic.LANGUAGE_PREFIX_RESULTS + "Title");
            // Once the study is no longer "W_TOKU", this card drops itself from the list and shows
            // only a message that no more cards can be created.
            if (CurrentBadanieRow["status"] as string != "W_TOKU") {
                _listKartyBadania.Remove(_generujOS);
                OnPropertyChanged(nameof(KartyBadania));
                _generujOS.BadanieContent = new BCC_MessageBox(title, "Badanie zostało już zamknięte. Nie można wygenerować nowych kart " + _kozeOW.Title + ".");
                return;
            }

            ResultAnalyse res = ResultAnalyse();

            // Each known analysis status maps to a message panel, and only NeedExtendedCard offers
            // to create cards. Any other status throws, so a new status value must be handled
            // here.
            switch (res.Status) {
            default:
                throw new Exception($"Błędne określenie statusu karty {_kozeOW.Title} - {res.Status}");
            case ResultStatusEnum.NeedCreatePrimaryCard:
                _generujOS.BadanieContent = new BCC_MessageBox(title, LanguageDict.GetText(Dic.LANGUAGE_PREFIX_RESULTS + "NotCreated"));
                break;
            case ResultStatusEnum.EmptyCard:
                _generujOS.BadanieContent = new BCC_MessageBox(title, LanguageDict.GetText(Dic.LANGUAGE_PREFIX_RESULTS + "CardIsEmpty", _kozeOW.Title));
                break;
            case ResultStatusEnum.NeedCompleteSphere:
                _generujOS.BadanieContent = new BCC_MessageBox(title, LanguageDict.GetText(Dic.LANGUAGE_PREFIX_RESULTS + "NeedCompleteSphere", _kozeOW.Title, string.Join(", ", res.SphereNotComplete.Select(x => x.Sphere))));
                break;
            case ResultStatusEnum.Done:
                _generujOS.BadanieContent = new BCC_MessageBox(title, LanguageDict.GetText(Dic.LANGUAGE_PREFIX_RESULTS + "Finished", _kozeOW.Title));
                break;
            case ResultStatusEnum.NeedExtendedCard:
                // Spheres the analysis reports as empty are joined with ", ". The extra acceptance
                // text is set only when there is at least one, and stays null otherwise.
                var s = string.Join(", ", res.SphereEmpty.Select(x => x.Sphere));

                string acceptUserEmptySphere = null;
                if (s.Length > 0) {
                    acceptUserEmptySphere = LanguageDict.GetText(Dic.LANGUAGE_PREFIX_NEEDCARD + "AcceptEmptySphere", s, _kozeOW.Title);
                }

                var blockResultInCards = LanguageDict.GetText(Dic.LANGUAGE_PREFIX_NEEDCARD + "BlocksResultInCards", _kozeOW.Title);

                // The panel's button runs GenerateNewCardCommand, which repeats the analysis
                // rather than trusting the one shown here.
                BCC_CreateNewCard cc = new BCC_CreateNewCard(this, title, "Czy chcesz wygenerować Karty Oceny Szczegółowej?", GenerateNewCardCommand) {
                    LastAnalysisCardName = _kozeOW.Title,
                    AcceptText = acceptUserEmptySphere,
                    Attention = blockResultInCards,
                };
                _generujOS.BadanieContent = cc;
                break;
            }
        }

        /// <summary>
        /// The analysis is recomputed because the OW card may have changed since the panel was
        /// shown. If there is no OW card, the status is not NeedExtendedCard or there is no
        /// next-step sphere, only the current card is refreshed. Otherwise one OS card per
        /// next-step sphere is created with its database rows. Each is inserted at P's current
        /// index, so the cards end up just before P in sphere order. For spheres A then C, for
        /// example, the list reads ..., A, C, P.
        /// </summary>
        private void GenerateNewCardExecute() {
            ResultAnalyse res = _kozeOW?.AnalizujWyniki();
            if (res == null || res.Status != ResultStatusEnum.NeedExtendedCard || res.SphereNextStep.Count == 0) {
                RefreshCurrentKartaBadania();
                return;
            }
            _kartyOS.Clear();
            foreach (string item in res.SphereNextStep.Select(x => x.Sphere)) {
                KartaBadaniaKOZEOS kartaKOZEOS = new KartaBadaniaKOZEOS(this, item);
                kartaKOZEOS.CreateDBData();
                _kartyOS.Add(kartaKOZEOS);
                _listKartyBadania.Insert(_listKartyBadania.IndexOf(_kozeP), kartaKOZEOS);
            }
            UpdateKarty();
        }

        /// <summary>
        /// Recomputes enablement first. When any OS card exists, it locks the OW results, removes
        /// generate-OS and shows either the given card or, if none is given, the first OS card.
        /// With no OS cards the shown card is left as it is.
        /// </summary>
        private void UpdateKarty(KartaBadania currentCard = null) {
            UpdateViewControls();
            if (BadanieState != BadanieStatus.Nowe) {
                _listKartyBadania.Remove(_generujOS);
            }
            if (_kartyOS.Count != 0) {
                _kozeOW.CanEditResult = false;
                _listKartyBadania.Remove(_generujOS);
                OnPropertyChanged(nameof(KartyBadania));
                if (currentCard == null) {
                    ShowKartaBadania(_kartyOS[0]);
                }
                else {
                    ShowKartaBadania(currentCard);
                }
            }
        }

        /// <summary>
        /// The approval card is always opened read-write, whatever the base class decides for the
        /// study.
        /// </summary>
        public override DocumentOpenStatus GetKartaBadaniaState(KartaBadania kb) {
            var r = base.GetKartaBadaniaState(kb);
            if (kb == _kartaZatwierdzanie) {
                r = DocumentOpenStatus.ReadWrite;
            }
            return r;
        }

        /// <summary>
        /// While the required-data card is current, changes wait for kartaDaneWym_OnCanLeave, so
        /// the age is recalculated once when the user leaves that card rather than on every edit.
        /// </summary>
        private void Date_Changed(object sender, PropertyChangedEventArgs e) {
            if (CurrentKarta is KartaBadaniaDaneWymagane) {
                return;
            }
            ChangeDateBird();
        }

        private void kartaDaneWym_OnCanLeave(object sender, CancelEventArgs e) {
            ChangeDateBird();
        }

        /// <summary>
        /// A birth date later than the study date only raises a warning. The dates are still
        /// accepted and the current card is refreshed afterwards.
        /// </summary>
        private void ChangeDateBird() {
            if (WiekMetryka.BirdDate != null && WiekMetryka.StudyDate != null && WiekMetryka.BirdDate > WiekMetryka.StudyDate) {
                System.Windows.MessageBox.Show(LanguageDict.GetText("txtBadanieUpdateBirdStudyDateIsWrong"), "Badanie", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            WiekMetrykalnyAccept();

            RefreshCurrentKartaBadania();
        }

        private bool CanUpdateDate(WiekMetrykalny wiek) {
            var kardOW = (KartaBadaniaKOZEOW)FindKarta("KZ-OW");
            if (kardOW != null) {
                if (kardOW.CurrentPrzedzialWiekowy != PoziomWiekowyKOZE.ConvertIntToString(PoziomWiekowyKOZE.PrzedzialWiekowy(wiek))) {
                    return false;
                }
            }
            return true;
        }

        private void RemoveCards() {
            _kozeOW.Remove();
        }

        /// <summary>
        /// Every card except the required-data one is enabled only once a patient is chosen. Both
        /// generate cards also need a new, non-preview study. A study that is not new never keeps
        /// the generate-OS card.
        /// </summary>
        public override void UpdateViewControls() {
            var ps = PatientID != null;
            if (BadanieState != BadanieStatus.Nowe) {
                _listKartyBadania.Remove(_generujOS);
            }
            foreach (var item in _listKartyBadania) {
                if (item is KartaBadaniaDaneWymagane) {
                    continue;
                }
                item.Enabled = ps;
            }
            _generujOW.Enabled = ps && !IsPreviewMode && BadanieState == BadanieStatus.Nowe;
            _generujOS.Enabled = ps && !IsPreviewMode && BadanieState == BadanieStatus.Nowe;

            base.UpdateViewControls();
        }

        /// <summary>
        /// karta_ac rows are written only after the base save succeeds. Only added and modified
        /// rows are sent, and they share the connection of one database use. AcceptChanges then
        /// clears their row state so the next save does not send them again.
        /// </summary>
        protected override bool SaveBadanieToBaseOverride(bool showMessage = true) {
            if (!base.SaveBadanieToBaseOverride(showMessage)) {
                return false;
            }

            using (var use = DatabaseProvider.DatabaseUseFactory.Use()) {
                var karta_AC_Adapter = new karta_acTableAdapter();
                karta_AC_Adapter.Connection = use.Connection;

                var addedKar = datasetBadanie.karta_ac.Select("", "", System.Data.DataViewRowState.Added | System.Data.DataViewRowState.ModifiedCurrent);
                karta_AC_Adapter.Update(addedKar);
                datasetBadanie.karta_ac.AcceptChanges();
            }

            return true;
        }

        /// <summary>
        /// After the base row is loaded, the study's karta_koze_os rows are filled by its id and
        /// the view is sorted by id for the lookups in LoadKartyFromBase.
        /// </summary>
        public override void LoadBadanieRowView(int idBadania) {
            base.LoadBadanieRowView(idBadania);

            using (var use = DatabaseProvider.DatabaseUseFactory.Use()) {
                var karta_koze_os_Adapter = new karta_koze_osTableAdapter() { Connection = use.Connection };
                karta_koze_os_Adapter.FillByIdBadania(KOZE_OSDataTable, (int)CurrentBadanieRow["id"]);
            }
            KOZE_OSDataTable.DefaultView.Sort = "id";
        }

        /// <summary>
        /// karta_ac is filled first. The OW card is created before base.LoadKartyFromBase when a
        /// KZ-OW fragment is stored, so it is already in the card list when the base loading runs.
        /// </summary>
        public override void LoadKartyFromBase() {
            using (var use = DatabaseProvider.DatabaseUseFactory.Use()) {
                var karta_ac_Adapter = new karta_acTableAdapter();
                karta_ac_Adapter.Connection = use.Connection;
                karta_ac_Adapter.FillByIdBadania(datasetBadanie.karta_ac, (int)CurrentBadanieRow["id"]);
                datasetBadanie.karta_ac.DefaultView.Sort = "id";
            }


            if (TableFragmentKartaMain.Select("typ_karty = 'KZ-OW'").Length > 0) {
                CreateKOZEOW();
            }

            base.LoadKartyFromBase();

            if (_kozeOW == null) {
                return;
            }
            // OS cards are rebuilt from the current OW analysis, not from the stored fragments. If
            // the analysis gives no next-step sphere, or no KZ-OS fragment is stored, no OS card
            // is created.
            var kartyOS = TableFragmentKartaMain.Select("typ_karty = 'KZ-OS'");
            ResultAnalyse res = _kozeOW.AnalizujWyniki();
            if (res.SphereNextStep.Count > 0 && kartyOS.Length > 0) {
                foreach (string item in res.SphereNextStep.Select(x => x.Sphere)) {
                    KartaBadaniaKOZEOS kartaKOZEOS = new KartaBadaniaKOZEOS(this, item);
                    _kartyOS.Add(kartaKOZEOS);
                    _listKartyBadania.Insert(_listKartyBadania.IndexOf(_kozeP), kartaKOZEOS);
                }

                // Rozdziel wyniki kart KOZEOS od każdej sfery
                foreach (DataRow item in kartyOS) {
                    var karta_main_id = (int)item["id"];
                    // Looks up the karta_koze_os row, matched by id_kartyMain, that belongs to
                    // this stored OS fragment. Fragments without such a row, or with a null
                    // sphere, are skipped.
                    var data = DalbeBex.Common.WPFCommonFunctions.FindRowViewF(KOZE_OSDataTable.DefaultView, "id_kartyMain", karta_main_id);
                    if (data != null) {
                        var sfera = data["sfera"] as string;
                        if (sfera != null) {
                            // A two-letter sphere is split with a slash so it matches card titles.
                            // For example, "HI" becomes "H/I" and the search text is "KOZE‑H/I",
                            // while "A" stays "KOZE‑A".
                            if (sfera.Length == 2) {
                                sfera = sfera[0].ToString() + "/" + sfera[1].ToString();
                            }
                            var titleToSearch = "KOZE‑" + sfera;
                            foreach (KartaBadaniaKOZEOS kos in _kartyOS) {
                                // The match is an ordinal substring test on Title, so the prefix
                                // must use exactly the same characters as the titles. Only the
                                // first matching card loads the fragment.
                                if (kos.Title.Contains(titleToSearch)) {
                                    kos.LoadCard_OS_FromBase(karta_main_id);
                                    break;
                                }
                            }
                        }
                    }
                }

            }

            // Passing the required-data card keeps it on screen after loading, even when OS cards
            // exist.
            UpdateKarty(_kartaDaneWym);
        }

        /// <summary>
        /// Only a new study outside preview refreshes its age from the database. It reads the
        /// patient's birth date and the row's study date, each null when missing, and then accepts
        /// and redraws.
        /// </summary>
        public override string LoadValidateData()
        {
            if (!IsPreviewMode && BadanieState == BadanieStatus.Nowe)
            {
                var patientTable = new pacjenciDataTable();

                using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var patientAdapter = GetPacjenciTableAdapter(use);
                    patientAdapter.FillById(patientTable, PatientID.Value);
                }

                var p = patientTable[0];
                var birdDate = p.Isdata_urodzeniaNull() ? default(DateTime?) : p.data_urodzenia;
                var studyDate = CurrentBadanieRow["data_badania"] is DBNull ? default(DateTime?) : (DateTime?)CurrentBadanieRow["data_badania"];
                WiekMetryka.SetDates(birdDate, studyDate, 0);

                WiekMetrykalnyAccept();
                RefreshCurrentKartaBadania();
            }
            return base.LoadValidateData();
        }

        /// <summary>
        /// Card data for required data, W and P is created only if the required-data card accepts
        /// the patient. OW and OS rows are created later, when those cards are generated.
        /// </summary>
        public override bool SelectPatient(long idPatient)
        {
            CreateNewBadanieRow(idPatient);
            if (!_kartaDaneWym.UpdatePatientSelected())
                return false;
            CreateKartyDBData(_kartaDaneWym, _kozeW, _kozeP);
            return true;
        }

        public override void AutomaticHelpTextToCard()
        {
            base.AutomaticHelpTextToCard();
            // On the KZ-OW card the info note follows CanEditResult. While editable, any cached
            // note is removed. While locked, outside preview and with a document loaded, the note
            // is added, listing the OS titles as "X, Y".
            if (CurrentKarta.KartaCode == "KZ-OW") {
                if (CurrentKarta.CanEditResult) {
                    if (_helpNoEdit != null) {
                        CurrentKarta.PomocDoKarty.Remove(_helpNoEdit);
                    } 
                }
                else {
                    if (!IsPreviewMode && CurrentKarta.Dokument != null) {
                        if (_helpNoEdit == null) {
                            string text = "";
                            foreach (var item in _kartyOS) {
                                if (text.Length > 0) {
                                    text += ", ";
                                }
                                text += item.Title;
                            }
                                

                            _helpNoEdit = new KartaElementPomocy(KartaElementPomocyTyp.Info, "txtZtejKartyUtworzonoNowaKarte", new string[] { text }, KartaElementPomocyMode.Document, KartaPomocyEnumsPriority.Top);
                        }
                        CurrentKarta.PomocDoKarty.Add(_helpNoEdit);
                    }
                }
            }
        }

        /// <summary>
        /// Print codes come from FillCardForEmptyPrint. A trailing digit sets the age band through
        /// SetKozeWiekMetryka, and the first letter picks the card type. For "SH/I2", band 2 is set
        /// and the sphere is the text between the first and last characters, "H/I". For "OW1", band
        /// 1 is set and an OW card is returned. Any other first letter, or another tree item type,
        /// gives null.
        /// </summary>
        public override IKartaBadania PreparePrintCard(TreeDocumentTypeViewModel doc) {
            if (doc is TreeDocumentTypeDocumentViewModel pd) {
                CreateNewBadanieRow();
                // A one-character code skips the age step and leaves KozeWiekMetryka as it was.
                if (pd.CardCode.Length > 1) {
                    if (int.TryParse(pd.CardCode[pd.CardCode.Length - 1].ToString(), out var i)) {
                        SetKozeWiekMetryka(i);
                    }
                }
                switch (pd.CardCode[0]) {
                    case 'O':
                        return new KartaBadaniaKOZEOW(this);
                    case 'S':
                        var ss = pd.CardCode.Substring(1, pd.CardCode.Length - 2);
                        return new KartaBadaniaKOZEOS(this, ss);
                    case 'W':
                        return new KartaBadaniaKartaW(this);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the fixed tree of blank printable cards: the interview card, three OW codes and
        /// the OS codes for four age bands. Bands 1 and 2 have spheres A, C, D, E, F, H/I and J,
        /// and bands 3 and 4 have A to J, which gives 38 items. Each item is also registered with
        /// the manager, and the same list is returned.
        /// </summary>
        public static IEnumerable<ITreeDataBase> FillCardForEmptyPrint(IDockWindowWithInnerWindow dockWindow, Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, ITreeRootManager manager, ITreeDataBase parent)
        {
            List<ITreeDataBase> list = new List<ITreeDataBase>();

            using (var streamWiek = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForAgeFile(DocumentType.KOZE, -2), typeof(BadanieKOZE)))
            {
                AgeCollection ageC = AgeCollection.Load(streamWiek);

                list.Add(new TreeDocumentTypeDocumentKartaWywiadViewModel(dockWindow, parent, actions, DocumentType.KOZE));
                // The internal code has the form letter, optional sphere, band digit ("O", "S"
                // plus sphere), and PreparePrintCard parses it. The second string is the displayed
                // name.
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "OW1", $"{DocumentType.KOZE}-OW1", "Od 1. do końca 11. miesiąca życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "OW2", $"{DocumentType.KOZE}-OW2", "Od 1. do końca 2. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "OW3", $"{DocumentType.KOZE}-OW3", "Od 3. do końca 15. roku życia"));

                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SA1", $"{DocumentType.KOZE}-A1", "Od 1. do końca 11. miesiąca życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SC1", $"{DocumentType.KOZE}-C1", "Od 1. do końca 11. miesiąca życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SD1", $"{DocumentType.KOZE}-D1", "Od 1. do końca 11. miesiąca życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SE1", $"{DocumentType.KOZE}-E1", "Od 1. do końca 11. miesiąca życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SF1", $"{DocumentType.KOZE}-F1", "Od 1. do końca 11. miesiąca życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SH/I1", $"{DocumentType.KOZE}-H/I1", "Od 1. do końca 11. miesiąca życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SJ1", $"{DocumentType.KOZE}-J1", "Od 1. do końca 11. miesiąca życia"));

                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SA2", $"{DocumentType.KOZE}-A2", "Od 1. do końca 2. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SC2", $"{DocumentType.KOZE}-C2", "Od 1. do końca 2. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SD2", $"{DocumentType.KOZE}-D2", "Od 1. do końca 2. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SE2", $"{DocumentType.KOZE}-E2", "Od 1. do końca 2. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SF2", $"{DocumentType.KOZE}-F2", "Od 1. do końca 2. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SH/I2", $"{DocumentType.KOZE}-H/I2", "Od 1. do końca 2. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SJ2", $"{DocumentType.KOZE}-J2", "Od 1. do końca 2. roku życia"));

                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SA3", $"{DocumentType.KOZE}-A3", "Od 3. do końca 9. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SB3", $"{DocumentType.KOZE}-B3", "Od 3. do końca 9. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SC3", $"{DocumentType.KOZE}-C3", "Od 3. do końca 9. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SD3", $"{DocumentType.KOZE}-D3", "Od 3. do końca 9. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SE3", $"{DocumentType.KOZE}-E3", "Od 3. do końca 9. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SF3", $"{DocumentType.KOZE}-F3", "Od 3. do końca 9. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SG3", $"{DocumentType.KOZE}-G3", "Od 3. do końca 9. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SH3", $"{DocumentType.KOZE}-H3", "Od 3. do końca 9. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SI3", $"{DocumentType.KOZE}-I3", "Od 3. do końca 9. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SJ3", $"{DocumentType.KOZE}-J3", "Od 3. do końca 9. roku życia"));

                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SA4", $"{DocumentType.KOZE}-A4", "Od 10. do końca 15. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SB4", $"{DocumentType.KOZE}-B4", "Od 10. do końca 15. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SC4", $"{DocumentType.KOZE}-C4", "Od 10. do końca 15. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SD4", $"{DocumentType.KOZE}-D4", "Od 10. do końca 15. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SE4", $"{DocumentType.KOZE}-E4", "Od 10. do końca 15. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SF4", $"{DocumentType.KOZE}-F4", "Od 10. do końca 15. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SG4", $"{DocumentType.KOZE}-G4", "Od 10. do końca 15. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SH4", $"{DocumentType.KOZE}-H4", "Od 10. do końca 15. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SI4", $"{DocumentType.KOZE}-I4", "Od 10. do końca 15. roku życia"));
                list.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KOZE, "SJ4", $"{DocumentType.KOZE}-J4", "Od 10. do końca 15. roku życia"));
            }

            // Items are registered with the manager only after the list is complete, and in the
            // order they were added.
            foreach (var item in list)
            {
                manager.AddTreeData(item);
            }
            return list;
        }
    }
}
