using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common;

namespace BridaZa.Documents.General
{
    /// <summary>
    /// View model of one open study: its data set (the study row, the karta_main rows of its cards
    /// and the card tables), its list of cards with the one shown, its state and the child's age.
    /// Each study type derives from it, creates its cards and overrides the loading and saving
    /// steps it needs.
    /// </summary>
    public partial class BadanieViewModel : INotifyPropertyChanged
    {
        public const string StatusWToku = "W_TOKU";
        public const string StatusZatwierdzoneZakonczone = "ZAT_ZAK";
        public const string StatusZatwierdzoneNiezakonczone = "ZAT_NZAK";

        /// <summary>
        /// The version of the forms a new document is stored with (the newest, which DocumentFactory
        /// opens a document of version 13 with).
        /// </summary>
        public const int NewDocumentVersion = 13;

        protected readonly List<KartaBadania> _listKartyBadania = new List<KartaBadania>();
        protected internal KartaBadania _currentKarta;
        private DataRowView _badanieRowView;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised when the birth date or the study date changes.
        /// </summary>
        public event PropertyChangedEventHandler DateChanged;

        public badanieDataSet datasetBadanie { get; } = new badanieDataSet();
        public IConnectionProvider ConnectionProvider { get; protected set; }
        public IDatabaseProvider DatabaseProvider { get; protected set; }
        public DocumentOpenMode OpenMode { get; protected set; }

        /// <summary>
        /// The karta_main rows of this study.
        /// </summary>
        public badanieDataSet.karta_mainDataTable TableFragmentKartaMain => datasetBadanie.karta_main;

        public DataRowView BadanieRowView
        {
            get => _badanieRowView;
            protected set { _badanieRowView = value; OnPropertyChanged(nameof(BadanieRowView)); OnPropertyChanged(nameof(CurrentBadanieRow)); }
        }

        public badanieDataSet.badaniaRow CurrentBadanieRow => BadanieRowView?.Row as badanieDataSet.badaniaRow;
        public int IdBadania => CurrentBadanieRow == null || CurrentBadanieRow.RowState == DataRowState.Added ? -1 : CurrentBadanieRow.id;
        public int? PatientID => CurrentBadanieRow == null || CurrentBadanieRow.Isid_pacjentaNull() ? null : CurrentBadanieRow.id_pacjenta;

        /// <summary>
        /// Birth date and study date of the child, and the ages they give.
        /// </summary>
        public WiekMetrykalny WiekMetryka { get; } = new WiekMetrykalny();

        public List<KartaBadania> KartyBadania => _listKartyBadania;

        /// <summary>
        /// The hints of the card shown, by kind.
        /// </summary>
        public Helpers.BadanieHelpManager HelpManager => _helpManager ?? (_helpManager = new Helpers.BadanieHelpManager(this));
        private Helpers.BadanieHelpManager _helpManager;

        /// <summary>
        /// The practice's users that are not hidden (id, imie, nazwisko), for the examiner pickers
        /// of the cards; read once per study.
        /// </summary>
        public bridazaDataSet.uzytkownicyDataTable Users
        {
            get
            {
                if (_users != null)
                    return _users;
                _users = new bridazaDataSet.uzytkownicyDataTable();
                using (var command = new System.Data.SqlClient.SqlCommand("SELECT [Id] AS [id], [imie], [nazwisko] FROM [uzytkownicy] WHERE ISNULL([hidden], 0) = 0 ORDER BY [nazwisko], [imie]", ConnectionProvider.GetConnection()))
                using (var adapter = new System.Data.SqlClient.SqlDataAdapter(command))
                    adapter.Fill(_users);
                return _users;
            }
        }
        private bridazaDataSet.uzytkownicyDataTable _users;
        public KartaBadania CurrentKarta
        {
            get => _currentKarta;
            set { _currentKarta = value; OnPropertyChanged(nameof(CurrentKarta)); }
        }

        /// <summary>
        /// True while the user is locking (approving) the study's documents.
        /// </summary>
        public bool IsInApproval { get; set; }
        public bool IsPreviewMode => (OpenMode & DocumentOpenMode.ReadOnly) == DocumentOpenMode.ReadOnly;
        public bool IsPatientDeleteMode => (OpenMode & DocumentOpenMode.PatientDeleted) == DocumentOpenMode.PatientDeleted;

        public BadanieStatus BadanieState
        {
            get
            {
                switch (CurrentBadanieRow?.status)
                {
                    case null:
                    case "":
                        return BadanieStatus.Nowe;
                    case StatusWToku:
                        return BadanieStatus.W_TOKU;
                    case StatusZatwierdzoneZakonczone:
                        return BadanieStatus.ZatwierdzoneZakonczone;
                    case StatusZatwierdzoneNiezakonczone:
                        return BadanieStatus.ZatwierdzoneNiezakonczone;
                    default:
                        return BadanieStatus.ReadyToCheckState;
                }
            }
        }

        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        protected void RaisePropertyChanged(string name) => OnPropertyChanged(name);

        public DateTime GetUTCDateTime() => ConnectionProvider.GetUTCDateTime();

        /// <summary>
        /// Sets the stored status of the study: W_TOKU, ZAT_ZAK or ZAT_NZAK.
        /// </summary>
        public virtual void ChangeBadanieState(BadanieStatus state)
        {
            CurrentBadanieRow.status = state == BadanieStatus.ZatwierdzoneZakonczone ? StatusZatwierdzoneZakonczone
                : state == BadanieStatus.ZatwierdzoneNiezakonczone ? StatusZatwierdzoneNiezakonczone : StatusWToku;
            OnPropertyChanged(nameof(BadanieState));
            UpdateViewControls();
        }

        /// <summary>
        /// The first card of the list with the given code, or null.
        /// </summary>
        public KartaBadania FindKarta(string kartaCode) => _listKartyBadania.FirstOrDefault(x => x.KartaCode == kartaCode);
        /// <summary>
        /// The card with the given code and index (a study that holds one code several times tells
        /// them apart by their index), or null.
        /// </summary>
        public KartaBadania FindKarta(string kartaCode, int kartaIndex) => _listKartyBadania.FirstOrDefault(x => x.KartaCode == kartaCode && x.KartaIndex == kartaIndex);
        public List<KartaBadania> FindKarty(string kartaCode) => _listKartyBadania.Where(x => x.KartaCode == kartaCode).ToList();

        /// <summary>
        /// Leaves the current card (when it lets go) and shows the given one.
        /// </summary>
        public virtual void ShowKartaBadania(KartaBadania karta)
        {
            if (_currentKarta != null && _currentKarta != karta && !_currentKarta.CanLeave())
                return;
            _currentKarta = karta;
            ChangeBadanieContent(karta.BeforeShowEvent());
            ShowKarta(karta);
            OnPropertyChanged(nameof(CurrentKarta));
        }

        /// <summary>
        /// Shows the current card again, after its data changed.
        /// </summary>
        public virtual void RefreshCurrentKartaBadania()
        {
            if (_currentKarta == null)
                return;
            ChangeBadanieContent(_currentKarta.BeforeShowEvent());
            ShowKarta(_currentKarta);
        }

        partial void ShowKarta(KartaBadania karta);

        /// <summary>
        /// The content shown for the current card.
        /// </summary>
        public IBadanieContentModelView BadanieContent { get; private set; }

        /// <summary>
        /// Replaces the content shown, e.g. after a card rebuilt its document.
        /// </summary>
        public virtual void ChangeBadanieContent(IBadanieContentModelView content)
        {
            BadanieContent = content;
            OnPropertyChanged(nameof(BadanieContent));
            ShowKarta(_currentKarta);
        }

        /// <summary>
        /// Shows the content in the place of the given card's, which keeps it until it is shown
        /// anew.
        /// </summary>
        public virtual void ChangeBadanieContent(IBadanieContentModelView content, KartaBadania karta)
        {
            if (karta != null)
                karta.BadanieContent = content;
            ChangeBadanieContent(content);
        }

        /// <summary>
        /// The type of this study; each study type returns its own.
        /// </summary>
        public virtual DocumentType TypBadania => null;
        public string TypBadaniaString => TypBadania?.Code ?? "";

        /// <summary>
        /// Prefix of the names of the study's sphere definition files; none by default.
        /// </summary>
        public virtual string PrefixForAllXMLResourceDocument() => null;

        /// <summary>
        /// The blank card a tree of blank cards asks for (by its card code); null: none of this study's.
        /// </summary>
        public virtual IKartaBadania PreparePrintCard(BridaZa.Documents.Features.Trees.TreeDocumentTypeViewModel doc) => null;

        /// <summary>
        /// What a card may do in the study's state: preview, a closed study, results used.
        /// </summary>
        public virtual DocumentOpenStatus GetKartaBadaniaState(KartaBadania kb)
        {
            var state = DocumentOpenStatus.None;
            if (IsPreviewMode)
                state |= DocumentOpenStatus.Preview;
            if (BadanieState != BadanieStatus.W_TOKU)
                state |= DocumentOpenStatus.IsNotWToku;
            if (!kb.CanEditResult)
                state |= DocumentOpenStatus.IsNotCanEdit;
            return state;
        }

        /// <summary>
        /// Takes the birth and study dates into the age, and tells the cards.
        /// </summary>
        public virtual void WiekMetrykalnyAccept()
        {
            if (CurrentBadanieRow == null)
                return;
            DateTime? bird = CurrentBadanieRow.Isdata_urodzeniaNull() ? null : CurrentBadanieRow.data_urodzenia;
            DateTime? study = CurrentBadanieRow.Isdata_badaniaNull() ? null : CurrentBadanieRow.data_badania;
            WiekMetryka.SetDates(bird, study, WiekMetryka.MissingDays);
        }

        protected void RaiseDateChanged(string name) => DateChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        /// <summary>
        /// Loads the study row and the karta_main rows of its cards.
        /// </summary>
        public virtual void LoadBadanieRowView(int idBadania)
        {
            var connection = ConnectionProvider.GetConnection();
            new badaniaTableAdapter { Connection = connection }.FillById(datasetBadanie.badania, idBadania);
            if (datasetBadanie.badania.Count == 0)
                throw new InvalidOperationException($"Nie znaleziono badania o id {idBadania}.");
            new karta_mainTableAdapter { Connection = connection }.FillByIdBadania(datasetBadanie.karta_main, idBadania);
            new zespol_osobTableAdapter { Connection = connection }.FillByIdBadania(datasetBadanie.zespol_osob, idBadania);
            BadanieRowView = datasetBadanie.badania.DefaultView[0];
            ReadParameters(BadanieRowView);
            WiekMetrykalnyAccept();
        }

        /// <summary>
        /// Loads the data of every card from the rows loaded; call after LoadBadanieRowView.
        /// </summary>
        public virtual void LoadKartyFromBase()
        {
            foreach (var karta in _listKartyBadania.ToList())
                karta.LoadCardFromBase();
        }

        /// <summary>
        /// Adds the row of a new study, for the given patient when one is given (a negative id: none),
        /// in progress from now.
        /// </summary>
        public virtual DataRowView CreateNewBadanieRow(long? idPatient = null)
        {
            if (BadanieRowView != null)
            {
                if (idPatient >= 0)
                    CurrentBadanieRow.id_pacjenta = (int)idPatient.Value;
                return BadanieRowView;
            }
            var view = datasetBadanie.badania.DefaultView.AddNew();
            if (idPatient >= 0)
                view["id_pacjenta"] = (int)idPatient.Value;
            view["typ_badania"] = TypBadaniaString;
            view["badanie_wersja"] = NewDocumentVersion;
            view["status"] = StatusWToku;
            view["date_create"] = GetUTCDateTime();
            view["data_badania"] = GetUTCDateTime().Date;
            view.EndEdit();
            BadanieRowView = view;
            return view;
        }

        /// <summary>
        /// Binds the study to a patient. A study type overrides either form; the other leads to it.
        /// </summary>
        public virtual bool SelectPatient(long idPatient) => SelectPatient((int)idPatient);

        public virtual bool SelectPatient(int idPatient)
        {
            CreateNewBadanieRow(idPatient);
            UpdateViewControls();
            return true;
        }

        /// <summary>
        /// Gives the cards that store data their karta_main rows and their own rows, once the
        /// study has its row and may be changed (as BadanieAC does before it shows a card).
        /// </summary>
        protected void CreateKartyDBData(params KartaBadania[] karty)
        {
            if (CurrentBadanieRow == null || !CanSave)
                return;
            foreach (var karta in karty)
                if (karta != null && karta.KartaMainRowView == null)
                    karta.CreateDBData();
        }

        /// <summary>
        /// Returns a message when the loaded data can't be shown, else an empty text (the document
        /// factory reads its length).
        /// </summary>
        public virtual string LoadValidateData()
        {
            return CurrentBadanieRow == null ? "Brak danych badania." : "";
        }

        public virtual bool HasChanges() => datasetBadanie.HasChanges() || _listKartyBadania.Any(x => x.HasChanges());

        /// <summary>
        /// Shows, hides and enables the cards for the study's state.
        /// </summary>
        public virtual void UpdateViewControls()
        {
            foreach (var karta in _listKartyBadania)
                karta.UpdateViewControl();
            OnPropertyChanged(nameof(KartyBadania));
        }

        /// <summary>
        /// Rebuilds the hints of the current card.
        /// </summary>
        public virtual void AutomaticHelpTextToCard()
        {
            _currentKarta?.PomocDoKarty.Clear();
            _currentKarta?.CreateHelp();
        }

        /// <summary>
        /// Writes the study row, then every card, with no check.
        /// </summary>
        public bool SaveBadanieToBaseWithoutCheck() => SaveBadanieToBaseWithoutCheck(false, false);

        /// <summary>
        /// The save with no check; a document that keeps data beside its cards (a therapy
        /// programme's tree) overrides it to write that data once the study row has its id.
        /// </summary>
        public virtual bool SaveBadanieToBaseWithoutCheck(bool checkSave, bool showMessage = true) => SaveBadanieToBaseOverride(showMessage);

        /// <summary>
        /// The save itself; a study type overrides it to copy its data into the rows first.
        /// </summary>
        protected virtual bool SaveBadanieToBaseOverride(bool showMessage = true)
        {
            if (CurrentBadanieRow == null)
                return false;
            SaveParameters();
            // A study with no patient yet (the add-study screen) gets it from its patient's card first.
            foreach (var karta in _listKartyBadania.OfType<Studies.General.Cards.KartaBadaniaDaneWymagane>())
                karta.CreatePatientWhenNone();
            new badaniaTableAdapter { Connection = ConnectionProvider.GetConnection() }.Update(datasetBadanie.badania);
            foreach (var karta in _listKartyBadania.Where(x => x.KartaMainRowView != null))
                if (karta.DbKartaMainRow["id_badania"] is int id && id != CurrentBadanieRow.id)
                    karta.DbKartaMainRow.id_badania = CurrentBadanieRow.id;
            foreach (var karta in _listKartyBadania.ToList())
                karta.SaveCardToBase();
            new karta_mainTableAdapter { Connection = ConnectionProvider.GetConnection() }.Update(TableFragmentKartaMain);
            return true;
        }

        /// <summary>
        /// Checks every card; returns the first reason why the study can't be saved, or an empty text.
        /// </summary>
        public virtual string CanSaveBadanieToBase()
        {
            foreach (var karta in _listKartyBadania)
            {
                string reason = karta.CanSaveCardToBase();
                if (!string.IsNullOrEmpty(reason))
                    return reason;
            }
            return "";
        }
    }
}
