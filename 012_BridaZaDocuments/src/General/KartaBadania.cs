using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Helpers;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Content.Documents;

namespace BridaZa.Documents.General
{
    /// <summary>
    /// One card (tab) of a study. A card of the database has one karta_main row, its study dates
    /// and its own table rows; a card without a code of the database (a separator, a button, a
    /// generator) only shows content. Study cards derive from it and override the steps: create
    /// the rows, load, prepare the document, check, save, remove.
    /// </summary>
    public partial class KartaBadania : INotifyPropertyChanged, ICard, IDocumentMetadata, IKartaBadania
    {
        public delegate void BeforeShowEventHandler(object sender);

        private string _title;
        private bool _enabled = true;
        private bool _canEditResult = true;

        public KartaBadania(BadanieViewModel badanie, string kartaCode, string title, int kartaIndex = 0)
        {
            Badanie = badanie;
            KartaCode = kartaCode;
            _title = title;
            KartaIndex = kartaIndex;
            PomocDoKarty = new KartaPomocyCollection();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised before the card is shown, so that the study can set its content.
        /// </summary>
        public event BeforeShowEventHandler OnBeforeShow;
        /// <summary>
        /// Raised when the user leaves the card; setting Cancel keeps the card open.
        /// </summary>
        public event CancelEventHandler OnCanLeave;

        public BadanieViewModel Badanie { get; }

        /// <summary>
        /// The child's age on this card's study date (a study that examines in several parts keeps
        /// one per part).
        /// </summary>
        public DalbeBex.Common.WiekMetrykalny WiekMetrykalny { get; } = new DalbeBex.Common.WiekMetrykalny();
        public string KartaCode { get; protected set; }
        public int KartaIndex { get; }

        public string Title
        {
            get => _title;
            set { _title = value; OnPropertyChanged(nameof(Title)); }
        }

        public bool Enabled
        {
            get => _enabled;
            set { _enabled = value; OnPropertyChanged(nameof(Enabled)); }
        }

        private Visibility _visibleOnTab = Visibility.Visible;

        /// <summary>
        /// Whether the card stands in the study's list of cards; a hidden card still belongs to
        /// the study and is saved with it.
        /// </summary>
        public Visibility VisibleOnTab
        {
            get => _visibleOnTab;
            set { _visibleOnTab = value; OnPropertyChanged(nameof(VisibleOnTab)); }
        }

        /// <summary>
        /// The view behind the card's content, for the study to reach (e.g. the patient's data).
        /// </summary>
        public object BaseObject { get; set; }

        /// <summary>
        /// False once results of this card were used to create other cards.
        /// </summary>
        public virtual bool CanEditResult
        {
            get => _canEditResult;
            set { _canEditResult = value; OnPropertyChanged(nameof(CanEditResult)); }
        }

        /// <summary>
        /// The card's printable document, made by PrepareDocument.
        /// </summary>
        public KDokument Dokument { get; set; }
        IKDocument IKartaBadania.Dokument => Dokument;

        /// <summary>
        /// The header of the card's document: the card's title unless a card names it otherwise.
        /// </summary>
        public virtual string HeaderName => Title;

        /// <summary>
        /// The footer of each printed page of the card, carrying the card's code.
        /// </summary>
        protected virtual FrameworkElement FooterCreator() => new BridaZa.Documents.Views.Cards.PageFooter { PageCode = KartaCode };
        public virtual string HeaderLogoResourceName => Badanie.TypBadaniaString;
        /// <summary>
        /// The study's ordinal number, shown as the id of every card's document.
        /// </summary>
        public virtual string DocumentFullId => Badanie.CurrentBadanieRow?.ordinal_study_number ?? "";
        public virtual Orientation Orientation => Orientation.Vertical;
        public virtual Thickness Margin => KPageProperties.DefaultPageMargin;

        /// <summary>
        /// What the card may do in its study's state (preview, closed study, results used).
        /// </summary>
        public virtual DocumentOpenStatus IsReadOnly => Badanie.GetKartaBadaniaState(this);

        /// <summary>
        /// The short code of the card shown in its header and in the study's tabs.
        /// </summary>
        public string TitleShortCode => GetTitleShordCardCode();

        protected virtual string GetTitleShordCardCode() => Title;

        /// <summary>
        /// False for a card that keeps no rows of its own (a button card of the study).
        /// </summary>
        public bool HasDBStructure { get; protected set; } = true;

        /// <summary>
        /// The card's tab in an older study view; the study window lists its cards instead, so no
        /// card has one.
        /// </summary>
        protected DalbeBex.Controls.TabsListTab _tabRef;

        /// <summary>
        /// Refreshes the card's title, for a card whose title follows its data.
        /// </summary>
        public virtual void UpdateTitle()
        {
        }

        /// <summary>
        /// Refreshes what the card shows after the study's state changed.
        /// </summary>
        public virtual void UpdateViewControl()
        {
            OnPropertyChanged(nameof(IsReadOnly));
        }

        /// <summary>
        /// Hints of this card shown in the help panel.
        /// </summary>
        public KartaPomocyCollection PomocDoKarty { get; }

        /// <summary>
        /// The karta_main row of this card, or null for a card that is not stored.
        /// </summary>
        public DataRowView KartaMainRowView { get; set; }
        public badanieDataSet.karta_mainRow DbKartaMainRow => KartaMainRowView?.Row as badanieDataSet.karta_mainRow;
        protected badanieDataSet.karta_mainRow dbKartaMainRow => DbKartaMainRow;
        public badanieDataSet.daty_badanDataTable DatyBadan { get; set; }

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        protected void OnPropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null) => OnPropertyChanged(name);

        /// <summary>
        /// Sets the field and notifies when the value changed; false when it was the same.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        /// <summary>
        /// What the card shows: its document, or a message or other content set before it is shown.
        /// </summary>
        public IBadanieContentModelView BadanieContent { get; set; }

        /// <summary>
        /// Raises OnBeforeShow; called by the study each time before the card is shown.
        /// </summary>
        public void RaiseBeforeShow() => OnBeforeShow?.Invoke(this);

        /// <summary>
        /// Called by the study before the card is shown; returns what to show. Cards with a
        /// document override it; a plain card shows what its OnBeforeShow handlers set.
        /// </summary>
        public virtual IBadanieContentModelView BeforeShowEvent()
        {
            RaiseBeforeShow();
            return BadanieContent;
        }

        /// <summary>
        /// Asks the handlers of OnCanLeave whether the card may be left.
        /// </summary>
        public bool CanLeave()
        {
            var args = new CancelEventArgs();
            OnCanLeave?.Invoke(this, args);
            return !args.Cancel;
        }

        /// <summary>
        /// Builds the printable document of the card.
        /// </summary>
        public virtual void PrepareDocument()
        {
        }

        /// <summary>
        /// Rebuilds the hints of the card.
        /// </summary>
        public virtual void CreateHelp()
        {
        }

        /// <summary>
        /// Shows the card's hints anew after they changed.
        /// </summary>
        public virtual void UpdateHelpView()
        {
            OnPropertyChanged(nameof(PomocDoKarty));
        }

        /// <summary>
        /// Adds the karta_main row and one study date of a new card. Returns false when the card
        /// has its row already.
        /// </summary>
        public virtual bool CreateDBData()
        {
            if (KartaMainRowView != null)
                return false;
            var view = Badanie.TableFragmentKartaMain.DefaultView.AddNew();
            view["id_badania"] = Badanie.CurrentBadanieRow["id"];
            view["typ_karty"] = KartaCode;
            view["date_create"] = Badanie.GetUTCDateTime();
            view.EndEdit();
            KartaMainRowView = view;

            DatyBadan = new badanieDataSet.daty_badanDataTable();
            var date = DatyBadan.NewTypedRow();
            date.id_kartyMain = DbKartaMainRow.id;
            date.data = Badanie.GetUTCDateTime().Date;
            DatyBadan.AddRow(date);
            // A new card with extension data starts with empty data, as a stored card without its row.
            if (this is IKartaExtensionData extension && extension.ExtensionCardData == null)
                extension.CreateExtensionData();
            return true;
        }

        /// <summary>
        /// Finds the karta_main row of this card by its code and loads its dates.
        /// </summary>
        public virtual void LoadCardFromBase()
        {
            var rows = Badanie.TableFragmentKartaMain.Select($"typ_karty = '{KartaCode.Replace("'", "''")}'");
            if (rows.Length == 0)
                return;
            int kartaMainId = (int)rows[0]["id"];
            KartaMainRowView = FindRowView(Badanie.TableFragmentKartaMain.DefaultView, "id", kartaMainId);
            badanieDataSet.daty_badanDataTable datyBadan;
            LoadDatyBadan(Badanie.ConnectionProvider, this, kartaMainId, out datyBadan);
            DatyBadan = datyBadan;
            if (this is IKartaExtensionData extension)
            {
                new karta_extensionTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection(), ClearBeforeFill = false }
                    .FillByIdKarty(Badanie.datasetBadanie.karta_extension, kartaMainId);
                var row = ExtensionRow();
                if (row == null)
                    extension.CreateExtensionData();
                else
                    extension.SetExtensionData(row.Field_1);
            }
        }

        /// <summary>
        /// The karta_extension row of this card, or null.
        /// </summary>
        protected badanieDataSet.karta_extensionRow ExtensionRow()
        {
            if (DbKartaMainRow == null)
                return null;
            foreach (badanieDataSet.karta_extensionRow row in Badanie.datasetBadanie.karta_extension.Rows)
                if (row.RowState != DataRowState.Deleted && row.Id_karty == DbKartaMainRow.id)
                    return row;
            return null;
        }

        /// <summary>
        /// True when the card's rows changed since they were loaded or saved.
        /// </summary>
        public virtual bool HasChanges()
        {
            if (KartaMainRowView != null && KartaMainRowView.Row.RowState != DataRowState.Unchanged)
                return true;
            if (DatyBadan != null && DatyBadan.GetChanges() != null)
                return true;
            return this is IKartaExtensionData extension && extension.ExtensionCardData != null && extension.ExtensionCardData.IsChanged;
        }

        /// <summary>
        /// Checks the card before the study is saved; false when it holds errors.
        /// </summary>
        public virtual bool CheckCard()
        {
            CreateHelp();
            return PomocDoKarty.GetValidationError().Count == 0;
        }

        /// <summary>
        /// Returns why the card can't be saved, or null when it can.
        /// </summary>
        public virtual string CanSaveCardToBase()
        {
            return null;
        }

        /// <summary>
        /// Writes the karta_main row and the dates of the card. The study row must be saved first,
        /// so that a new card has the study id.
        /// </summary>
        public virtual void SaveCardToBase()
        {
            if (KartaMainRowView == null)
                return;
            var connection = Badanie.ConnectionProvider.GetConnection();
            new karta_mainTableAdapter { Connection = connection }.Update(Badanie.TableFragmentKartaMain);
            if (DatyBadan == null)
                return;
            foreach (badanieDataSet.daty_badanRow row in DatyBadan.Rows)
                if (row.RowState != DataRowState.Deleted && row.id_kartyMain != DbKartaMainRow.id)
                    row.id_kartyMain = DbKartaMainRow.id;
            new daty_badanTableAdapter { Connection = connection }.Update(DatyBadan);
            if (this is IKartaExtensionData extension)
            {
                var row = ExtensionRow();
                if (row == null)
                {
                    row = Badanie.datasetBadanie.karta_extension.NewTypedRow();
                    row.Id_karty = DbKartaMainRow.id;
                    Badanie.datasetBadanie.karta_extension.AddRow(row);
                }
                row.Field_1 = extension.GetExtensionData();
                new karta_extensionTableAdapter { Connection = connection }.Update(Badanie.datasetBadanie.karta_extension);
            }
        }

        /// <summary>
        /// Takes the card out of its study: its karta_main row and dates are deleted at the next
        /// save.
        /// </summary>
        public virtual void Remove()
        {
            if (DatyBadan != null)
                foreach (DataRow row in DatyBadan.Rows)
                    if (row.RowState != DataRowState.Deleted)
                        row.Delete();
            if (KartaMainRowView != null)
            {
                KartaMainRowView.Delete();
                KartaMainRowView = null;
            }
        }

        /// <summary>
        /// Deletes the card's rows; cards with their own tables delete those too.
        /// </summary>
        public virtual void Delete()
        {
            Remove();
        }

        /// <summary>
        /// Called when the card's tab is closed.
        /// </summary>
        public virtual void CloseKartaBadania()
        {
        }

        /// <summary>
        /// Fills the study dates of one card.
        /// </summary>
        public static void LoadDatyBadan(IConnectionProvider connectionProvider, KartaBadania karta, int kartaMainId, out badanieDataSet.daty_badanDataTable datyBadan)
        {
            datyBadan = new badanieDataSet.daty_badanDataTable();
            new daty_badanTableAdapter { Connection = connectionProvider.GetConnection() }.FillByIdKartyMain(datyBadan, kartaMainId);
        }

        /// <summary>
        /// Finds, among the study's loaded karta_main rows, the first that matches the filter (a
        /// DataTable.Select expression) and loads its dates; both are null when none matches.
        /// </summary>
        public static void LoadCardFromBaseWhere(IDatabaseProvider databaseProvider, KartaBadania karta, string filter,
            out DataRowView kartaMainRowView, out badanieDataSet.daty_badanDataTable datyBadan)
        {
            kartaMainRowView = null;
            datyBadan = null;
            var rows = karta.Badanie.TableFragmentKartaMain.Select(filter);
            if (rows.Length == 0)
                return;
            int kartaMainId = (int)rows[0]["id"];
            kartaMainRowView = FindRowView(karta.Badanie.TableFragmentKartaMain.DefaultView, "id", kartaMainId);
            datyBadan = new badanieDataSet.daty_badanDataTable();
            using (var use = databaseProvider.DatabaseUseFactory.Use())
                new daty_badanTableAdapter { Connection = use.Connection }.FillByIdKartyMain(datyBadan, kartaMainId);
        }

        /// <summary>
        /// Records a user (a row with "id", "imie" and "nazwisko") as the examiner of a card.
        /// </summary>
        public static void SetOperator(KartaBadania karta, DataRow user, badanieDataSet.karta_mainRow kartaMain)
        {
            kartaMain.osoba_badajaca = $"{user["imie"]} {user["nazwisko"]}".Trim();
            kartaMain["id_osoby_badajacej"] = user["id"];
        }

        /// <summary>
        /// Records the user picked (a row of Badanie.Users) as the examiner of this card.
        /// </summary>
        public void SetOperator(DataRowView user)
        {
            if (user != null && DbKartaMainRow != null)
                SetOperator(this, user.Row, DbKartaMainRow);
        }

        /// <summary>
        /// The row of the view whose key column holds the value, or null.
        /// </summary>
        public static DataRowView FindRowView(DataView view, string keyColumn, int key)
        {
            foreach (DataRowView row in view)
                if (row[keyColumn] is int value && value == key)
                    return row;
            return null;
        }
    }
}
