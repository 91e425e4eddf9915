/*
 * Runs a KOZE study as an ordered list of cards: required data, W, a KOZE-OW generator, a KOZE-OS
 * generator, P and approval. Showing the KOZE-OW generator offers an age-bracket choice, and its
 * button puts a KOZE-OW card in the generator's place. Showing the KOZE-OS generator asks KOZE-OW
 * to analyse its results. It then shows a message or a confirmation whose command inserts one
 * KOZE-OS card per entry of GenerateKOZEOS before P and locks KOZE-OW. For a stored study, the
 * dataset is filled first, cards are created next, and then cards are rebuilt from the stored
 * 'KZ-OW' and 'KZ-OS' rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using BridaZa.Documents.General;
using DalbeBex;
using DalbeBex.Common;
using DalbeBex.Resources.Lang;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Documents.Helpers;

using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Documents.Studies.StudyKOZE.v1.Cards;
using BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template;
using System.Data;
using BridaZa.Documents.Studies.StudyKOZE.v1.Converters;
using BridaZa.Stuff.General.Documents;
using BridaZa.Documents.General.BadanieContents;


namespace BridaZa.Documents.Studies.StudyKOZE.v1
{
    public class BadanieKOZE : BadanieViewModel
    {
        #region Properties

        private System.Windows.Input.ICommand GenerateNewCardCommand;
        internal KartaBadaniaDaneWymagane _kartaDaneWym { get; private set; }
        internal KartaBadaniaKartaW _kozeW { get; private set; }
        internal KartaBadaniaKOZEOW _kozeOW { get; private set; }
        internal KartaBadaniaKOZEP _kozeP { get; private set; }
        KartaElementPomocy _helpNoEdit;

        /// <summary>
        /// Karta do generowania karty KOZE-OW.
        /// </summary>
        internal KartaBadania _generujOW { get; private set; }
        /// <summary>
        /// Karta do generowania kart KOZE-OS.
        /// </summary>
        internal KartaBadania _generujOS { get; private set; }
        internal List<KartaBadaniaKOZEOS> _kartyOS { get; private set; }
        internal KartaBadaniaZatwierdzanie _kartaZatwierdzanie { get; private set; }
        public badanieDataSet.karta_koze_osDataTable KOZE_OSDataTable { get; private set; }
        #endregion //Properties

        ///
        /// <param name="idBadania">Kiedy otwierane badanie należy podać id badania.</param>
        public BadanieKOZE(Stuff.Services.IBridaZaWindow mainWindow, BridaZa.Stuff.General.Documents.DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Editable, int? idBadania = null)
            : base(mainWindow, OpenInReadOnly)
        {
            // Executed from the confirmation content built for the KOZE-OS generator.
            GenerateNewCardCommand = new Prism.Commands.DelegateCommand(GenerateNewCardExecute);
            WiekMetryka.ShowWiekMetrykalny = new ShowDaneWymaganeWiek(3, 0);
            // Must be assigned before LoadBadanieRowView, which fills this table.
            KOZE_OSDataTable = (badanieDataSet.karta_koze_osDataTable)datasetBadanie.Tables["karta_koze_os"];
            #region Ładowanie danych

            if (idBadania != null)
                LoadBadanieRowView((int)idBadania);
            // Cards must exist before LoadKartyFromBase and UpdateViewControls, which both use the
            // generator and approval cards.
            CreateCard(); //tworzenie kart
            #endregion

            if (idBadania != null)
            {
                LoadKartyFromBase(); //Ładowanie danych kart do widoku.
            }
            UpdateViewControls(); //ukrywanie, ponowne wyświetlanie zablokowanych kart itp.
            DateChanged += Date_Changed;
        }

        private void CreateCard()
        {
            _kartaDaneWym = new KartaBadaniaDaneWymagane(this, "KOZE‑OW");
            // Leaving the required-data card re-runs the date check and age update.
            _kartaDaneWym.OnCanLeave += kartaDaneWym_OnCanLeave;
            // Order of adding is the order of cards in the study.
            _listKartyBadania.Add(_kartaDaneWym);
            _kozeW = new KartaBadaniaKartaW(this);
            _listKartyBadania.Add(_kozeW);
            //karta generowania KOZE-OW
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
        public WiekMetrykalny KozeWiekMetryka { get; private set; }
        /// <summary>
        /// Sets a representative age from the current UTC time of the connection provider, moved
        /// back by 5 months (1), 1 year 6 months (2), 8 years (3) or 13 years (4); any other value
        /// clears it to null. For example, the label "KORP-OW2" in the blank-form picker gives
        /// value 2, so the start point is 18 months before now.
        /// </summary>
        public void SetKozeWiekMetryka(int value)
        {
            var now = MainWindowRef.ConnectionProvider.GetUTCDateTime();
            switch (value)
            {
                case 1:
                    KozeWiekMetryka = new WiekMetrykalny(now.AddMonths(-5), now);
                    break;
                case 2:
                    KozeWiekMetryka = new WiekMetrykalny(now.AddYears(-1).AddMonths(-6), now);
                    break;
                case 3:
                    KozeWiekMetryka = new WiekMetrykalny(now.AddYears(-8), now);
                    break;
                case 4:
                    KozeWiekMetryka = new WiekMetrykalny(now.AddYears(-13), now);
                    break;
                default:
                    KozeWiekMetryka = null;
                    break;
            }
        }
        /// <summary>
        /// Content is rebuilt every time the generator is shown, with the click handler attached to
        /// the new control. When both dates are known, the bracket matching the computed age is
        /// preselected.
        /// </summary>
        private void _generujOW_OnBeforeShow(object sender)
        {
            BCC_GenKOZEOW cont = new BCC_GenKOZEOW(this)
            {
                TitleText = "Wybierz przedział wiekowy dziecka, dla którego zostanie wygenerowana karta KOZE‑OW.",
                ButtonText = "Wygeneruj KOZE‑OW",
            };
            cont.DataContext = PoziomWiekowyKOZE.GetPeriod();
            cont.btWygenerujKOZEOW.Click += btWygenerujKOZEOW_Click;
            _generujOW.BadanieContent = cont;

            if (WiekMetryka.BirdDate != null && WiekMetryka.StudyDate != null)
                cont.DefaultSelect = PoziomWiekowyKOZE.PrzedzialWiekowy(WiekMetryka);
        }
        private void btWygenerujKOZEOW_Click(object sender, RoutedEventArgs e)
        {
            // The generate action runs only while the shown content is the bracket picker;
            // otherwise it stops with an error message.
            if (BadanieContent as BCC_GenKOZEOW == null)
            {
                MessageBox.Show("Wystąpił błąd przy próbie generowania KOZE-OW.");
                return;
            }
            CreateKOZEOW();
            // The new card gets its rows before it is shown, as its document binds them.
            CreateKartyDBData(_kozeOW);
            // The bracket left in DefaultSelect decides the age used for the new card.
            SetKozeWiekMetryka((BadanieContent as BCC_GenKOZEOW).DefaultSelect);
            ShowKartaBadania(_kozeOW);
        }
        private void CreateKOZEOW()
        {
            //utworzenie i wyświetlenie KOZE-OW.
            _kozeOW = new KartaBadaniaKOZEOW(this);
            // KOZE-OW takes the exact list position of its generator, which is then removed (and
            // gone from the list of cards shown, so it can't be run twice).
            _listKartyBadania.Insert(_listKartyBadania.IndexOf(_generujOW), _kozeOW);
            _listKartyBadania.Remove(_generujOW);
            // Notifies the bound card list, because the list itself was edited in place.
            OnPropertyChanged(nameof(KartyBadania));
        }
        /// <summary>
        /// Checks run in order. A missing or unfilled KOZE-OW (index stays -1 or is negative) and a
        /// zero result are reported before the study status is checked. A closed study also drops
        /// this generator from the list. Only an open study with a non-empty GenerateKOZEOS gets
        /// the confirmation.
        /// </summary>
        private void _generuj_OnBeforeShow(object sender)
        {
            int index = -1;

            //analiza wyników
            if (_kozeOW != null)
                index = _kozeOW.AnalizujWyniki();

            if (index < 0)
            {
                _generujOS.BadanieContent = new BCC_MessageBox("Nie można utworzyć kart oceny szczegółowej bez wypełnienia karty KOZE‑OW.");
                return;
            }
            if (index == 0)
            {
                _generujOS.BadanieContent = new BCC_MessageBox("Na podstawie otrzymanych wyników, karty oceny szczegółowej nie są wymagane.");
                return;
            }
            if (CurrentBadanieRow["status"] as string != "W_TOKU")
            {
                _listKartyBadania.Remove(_generujOS);
                OnPropertyChanged(nameof(KartyBadania));
                _generujOS.BadanieContent = new BCC_MessageBox("Badanie zostało już zamknięte. Nie można wygenerować nowych kart KOZE-OW.");
                return;
            }
            if (_kozeOW.GenerateKOZEOS.Count == 0)
            {
                _generujOS.BadanieContent = new BCC_MessageBox("Na podstawie wyników uzyskanych w KOZE-OW, karty KOZE-OS nie będą generowane.");
                return;
            }

            var bcc = new BCC_CreateNewCard(this, "Nowa karta", "Czy chcesz wygenerować Karty Oceny Szczegółowej?" + "\n\nKarta KOZE-OW zostanie zablokowana.", GenerateNewCardCommand);
            bcc.LastAnalysisCardName = "KOZE-OW";
            _generujOS.BadanieContent = bcc;
        }
        private void GenerateNewCardExecute()
        {
            // The list is emptied first, so each run holds only the cards made by that run.
            _kartyOS.Clear();
            if (_kozeOW.GenerateKOZEOS.Count == 0)
                return;

            foreach (var item in _kozeOW.GenerateKOZEOS)
            {
                var kzos = new KartaBadaniaKOZEOS(this, item);
                kzos.CreateDBData();
                _kartyOS.Add(kzos);
                // Inserting each card at P's current index keeps GenerateKOZEOS order: A goes
                // before P, then B before P, giving A, B, P.
                _listKartyBadania.Insert(_listKartyBadania.IndexOf(_kozeP), kzos);
            }
            UpdateKarty();
        }

        /// <summary>
        /// With no KOZE-OS cards this only refreshes controls. Otherwise KOZE-OW results are
        /// locked, the OS generator is removed, and the given card is shown, or the first KOZE-OS
        /// card when none is given.
        /// </summary>
        private void UpdateKarty(KartaBadania currentCard = null)
        {
            UpdateViewControls();
            if (BadanieState != BadanieStatus.W_TOKU)
                _listKartyBadania.Remove(_generujOS);

            if (_kartyOS.Count == 0)
                return;

            _kozeOW.CanEditResult = false;
            _listKartyBadania.Remove(_generujOS);
            OnPropertyChanged(nameof(KartyBadania));

            if (currentCard == null)
                ShowKartaBadania(_kartyOS[0]);
            else
                ShowKartaBadania(currentCard);
        }

        public override DocumentOpenStatus GetKartaBadaniaState(KartaBadania kb)
        {
            var state = base.GetKartaBadaniaState(kb);
            // The approval card is always editable, whatever state the base gives it.
            if (kb == _kartaZatwierdzanie)
                state = DocumentOpenStatus.Editable;
            return state;
        }

        private void Date_Changed(object sender, PropertyChangedEventArgs e)
        {
            // While the required-data card is current, the same check runs when leaving it,
            // through OnCanLeave.
            if (CurrentKarta is KartaBadaniaDaneWymagane)
                return;
            ChangeDateBird();
        }
        private void kartaDaneWym_OnCanLeave(object sender, CancelEventArgs e)
        {
            ChangeDateBird();
        }

        /// <summary>
        /// A birth date after the study date only raises a warning. The age is still accepted and
        /// the card refreshed, and leaving the card is not cancelled.
        /// </summary>
        private void ChangeDateBird()
        {
            if (WiekMetryka.BirdDate != null && WiekMetryka.StudyDate != null)
            {
                if (WiekMetryka.BirdDate > WiekMetryka.StudyDate)
                    MessageBox.Show(LanguageDict.GetText("txtBadanieUpdateBirdStudyDateIsWrong"), "Badanie", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            WiekMetrykalnyAccept();
            RefreshCurrentKartaBadania();
        }


        /// <summary>
        /// Returns false only when a KOZE-OW card exists and its stored bracket text differs from
        /// the bracket computed for the given age.
        /// </summary>
        private bool CanUpdateDate(WiekMetrykalny wiek)
        {
            var kozeow = FindKarta(KartaCodesKOZE.KOZE_OW) as KartaBadaniaKOZEOW;
            if (kozeow != null)
            {
                if (kozeow.CurrentPrzedzialWiekowy != PoziomWiekowyKOZE.ConvertIntToString(PoziomWiekowyKOZE.PrzedzialWiekowy(wiek)))
                    return false;
            }
            return true;
        }
        private void RemoveCards()
        {
            this._kozeOW.Remove();
        }

        public override void UpdateViewControls()
        {
            // The approval card is titled as a status view in preview or in a study that is not in
            // progress.
            _kartaZatwierdzanie.Title = IsPreviewMode || this.BadanieState != BadanieStatus.W_TOKU ? "Status" : "Zablokuj dokumenty";
            #region Select Patient

            var show = PatientID != null;
            if (BadanieState != BadanieStatus.W_TOKU)
                _listKartyBadania.Remove(_generujOS);
            // Every card except the required-data one stays disabled until a patient is set. The
            // generators also need edit mode and an in-progress study.
            foreach (var item in _listKartyBadania)
            {
                if (item is KartaBadaniaDaneWymagane)
                    continue;
                item.Enabled = show;
            }
            _generujOW.Enabled = show && !IsPreviewMode && BadanieState == BadanieStatus.W_TOKU;
            _generujOS.Enabled = show && !IsPreviewMode && BadanieState == BadanieStatus.W_TOKU;
            #endregion
            base.UpdateViewControls();
        }

        public override void LoadBadanieRowView(int idBadania)
        {
            base.LoadBadanieRowView(idBadania);
            // After the base has loaded the study row, the KOZE-OS detail rows of that study are
            // read on the provider's connection and sorted by id.
            var taKOZE_OS = new badanieDataSetTableAdapters.karta_koze_osTableAdapter();
            taKOZE_OS.Connection = this.MainWindowRef.ConnectionProvider.GetConnection();
            taKOZE_OS.FillByIdBadania(KOZE_OSDataTable, (int)this.CurrentBadanieRow["id"]);
            KOZE_OSDataTable.DefaultView.Sort = "id";

        }
        /// <summary>
        /// To wywoływać dopiero po załadowaniu danych do datasetu.
        /// </summary>
        public override void LoadKartyFromBase()
        {
            // KOZE-OW is not in the initial list, so it has to be inserted before the base loads
            // card data whenever a 'KZ-OW' main row is stored.
            if (TableFragmentKartaMain.Select("typ_karty = 'KZ-OW'").Length != 0)
                CreateKOZEOW();
            base.LoadKartyFromBase();

            if (_kozeOW == null)
                return;

            var kuoz = TableFragmentKartaMain.Select("typ_karty = 'KZ-OS'");
            //analiza wyników
            _kozeOW.AnalizujWyniki();
            if (_kozeOW.GenerateKOZEOS.Count > 0 && kuoz.Length != 0)
            {

                foreach (var item in _kozeOW.GenerateKOZEOS)
                {
                    var kzos = new KartaBadaniaKOZEOS(this, item);
                    _kartyOS.Add(kzos);
                    _listKartyBadania.Insert(_listKartyBadania.IndexOf(_kozeP), kzos);

                }
                foreach (var item in kuoz)
                {
                    var itemId = (int)item["id"];
                    // Each stored KOZE-OS main row is matched to its detail row through
                    // id_kartyMain, and rows without detail are skipped.
                    var osData = WPFCommonFunctions.FindRowViewF(KOZE_OSDataTable.DefaultView, "id_kartyMain", itemId);
                    if (osData == null)
                        continue;
                    // Titles are compared exactly, so the hyphen character in this prefix must be
                    // the one used in the card titles; the first matching card loads the row.
                    string osName = "KOZE‑" + osData["sfera"];

                    foreach (var kozeos in _kartyOS)
                    {
                        if (kozeos.Title == osName)
                        {
                            kozeos.LoadCard_OS_FromBase(itemId);
                            break;
                        }
                    }

                }
            }
            // Passing the required-data card makes it the card shown after loading, rather than
            // the first KOZE-OS card.
            UpdateKarty(_kartaDaneWym);
        }

        public override string LoadValidateData()
        {
            // Dates are re-read only in an editable, in-progress study, and that needs PatientID
            // set and a stored patient row.
            if (IsPreviewMode || this.BadanieState != BadanieStatus.W_TOKU)
                return base.LoadValidateData();

            var td = new Database.Patients.pacjenciDataTable();
            var ta = Database.Patients.GetPacjenciTableAdapter(MainWindowRef.ConnectionProvider);
            ta.FillById(td, PatientID.Value);

            var pacRow = td[0];


            DateTime? birdDate = pacRow.Isdata_urodzeniaNull() ? null : new DateTime?(pacRow.data_urodzenia);
            // A DBNull study date becomes null, just as a null birth date does.
            DateTime? studyDate = CurrentBadanieRow[nameof(badanieDataSet.badaniaRow.data_badania)] is DBNull ? null : new DateTime?((DateTime)CurrentBadanieRow[nameof(badanieDataSet.badaniaRow.data_badania)]);
            WiekMetryka.SetDates(birdDate, studyDate, 0);

            WiekMetrykalnyAccept();
            RefreshCurrentKartaBadania();

            return base.LoadValidateData();
        }

        public override bool SelectPatient(int idPatient)
        {
            // The study row is created before the required-data card checks the patient, so it
            // exists even when this returns false.
            CreateNewBadanieRow(idPatient);
            if (!_kartaDaneWym.UpdatePatientSelected())
                return false;
            // Only the required-data, W and P cards get rows here; KOZE-OW and KOZE-OS rows are
            // created when those cards are generated.
            CreateKartyDBData(_kartaDaneWym, _kozeW, _kozeP);
            return true;
        }

        public override void AutomaticHelpTextToCard()
        {
            base.AutomaticHelpTextToCard();
            if (CurrentKarta.KartaCode == KartaCodesKOZE.KOZE_OW)
            {
                // An editable KOZE-OW drops the locked-card help. A locked one outside preview,
                // with a document, gets it.
                if (CurrentKarta.CanEditResult)
                {
                    if (_helpNoEdit != null)
                        CurrentKarta.PomocDoKarty.Remove(_helpNoEdit);
                }
                else if (IsPreviewMode == false && CurrentKarta.Dokument != null)
                {
                    if (_helpNoEdit == null)
                    {
                        // Titles are joined with ", ", so cards titled A and B give "A, B". The
                        // item is cached, so the names stay as they were when it was first built.
                        string names = "";
                        foreach (var item in this._kartyOS)
                        {
                            if (names.Length > 0)
                                names += ", ";
                            names += item.Title;
                        }
                        _helpNoEdit = new KartaElementPomocy(KartaElementPomocyTyp.Text,
                            "txtZtejKartyUtworzonoNowaKarte", new string[] { names },
                            KartaElementPomocyMode.banczek_tylkoJedenRaz,
                            KartaPomocyEnumsPriority.Priority4);
                    }
                    CurrentKarta.PomocDoKarty.Add(_helpNoEdit);
                }
            }
        }
    }
}
