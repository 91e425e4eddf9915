using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using BridaZa.Stuff.General.Data;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Activity;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using BridaZa.ElementySystemu.Drukowanie;
using BridaZa.Documents.Helpers;
using Prism.Commands;

namespace BridaZa.Documents.General
{
    /// <summary>
    /// The study as the main window opens it: the window, its database, the stored study loaded
    /// when an id is given, the dock window content (the list of cards beside the card shown),
    /// and saving with messages.
    /// </summary>
    public partial class BadanieViewModel : IBadanieViewModel, IStudyViewModel, IDockWindowContentAction
    {
        private ContentControl _contentHost;
        private StackPanel _helpHost;
        private KartaBadania _helpKarta;

        public BadanieViewModel(IBridaZaWindow mainWindow, DocumentOpenMode openMode)
        {
            MainWindowRef = mainWindow;
            ConnectionProvider = mainWindow.ConnectionProvider;
            DatabaseProvider = mainWindow.DatabaseProvider;
            OpenMode = openMode;
            // A changed birth or study date gives the child's age anew and tells the study.
            datasetBadanie.badania.ColumnChanged += (s, e) =>
            {
                if (e.Column.ColumnName == "data_urodzenia" || e.Column.ColumnName == "data_badania")
                {
                    WiekMetrykalnyAccept();
                    RaiseDateChanged(e.Column.ColumnName);
                }
            };
            // The study window prints the card shown, and makes the PDF of it or of all its cards.
            var print = new DelegateCommand(() => PrintHelper.PrintStudy(this, false, false), () => CurrentKarta?.Dokument != null);
            var pdf = new DelegateCommand(() => PrintHelper.PrintStudy(this, true, false), () => CanCreatePDF && CurrentKarta?.Dokument != null);
            var pdfAll = new DelegateCommand(() => PrintHelper.PrintStudy(this, true, true), () => CanCreatePDF);
            TopMenuBar.AddItem(new ButtonItem { Image = "IconPrint", Text = ButtonItem.BTN_PRINT, Command = print }, MenuPositionEnum.Left);
            TopMenuBar.AddItem(new ButtonItem { Text = ButtonItem.BTN_PDF, Command = pdf }, MenuPositionEnum.Left);
            TopMenuBar.AddItem(new ButtonItem { Text = ButtonItem.BTN_PDF_ALL, Command = pdfAll }, MenuPositionEnum.Left);
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(CurrentBadanieRow) || e.PropertyName == nameof(CurrentKarta))
                    foreach (var command in new[] { print, pdf, pdfAll })
                        command.RaiseCanExecuteChanged();
            };
        }

        public BadanieViewModel(IBridaZaWindow mainWindow, int? idBadania, DocumentOpenMode openMode)
            : this(mainWindow, openMode)
        {
            if (idBadania.HasValue)
                LoadBadanieRowView(idBadania.Value);
        }

        public IBridaZaWindow MainWindowRef { get; }

        DataRow IBadanieViewModel.CurrentBadanieRow => CurrentBadanieRow;

        public SexEnum Sex => CurrentBadanieRow == null || !CurrentBadanieRow.Table.Columns.Contains("Sex") || CurrentBadanieRow["Sex"] is DBNull
            ? SexEnum.Unknown : (SexEnum)Convert.ToByte(CurrentBadanieRow["Sex"]);

        public bool CanSave => !IsPreviewMode && BadanieState == BadanieStatus.W_TOKU;
        /// <summary>A stored study: its PDF is named after the patient it holds.</summary>
        public bool CanCreatePDF => IdBadania >= 0;

        /// <summary>
        /// Called once the study has its patient: the cards take their state and the first card
        /// is shown.
        /// </summary>
        public virtual void AfterCreationAfterSelectPatient()
        {
            UpdateViewControls();
            if (_currentKarta == null && _listKartyBadania.Count > 0)
                ShowKartaBadania(_listKartyBadania.First());
        }

        public bool CheckAndSaveBadanieWithMessages() => CheckAndSaveBadanieWithMessages(EnumActivity.StudySave);

        /// <summary>
        /// Checks the cards, tells the user why the study can't be saved, else saves it and logs
        /// the given activity.
        /// </summary>
        public bool CheckAndSaveBadanieWithMessages(EnumActivity activity)
        {
            if (!CanSave)
                return false;
            string reason = CanSaveBadanieToBase();
            if (!string.IsNullOrEmpty(reason))
            {
                MessageBox.Show(reason, TypBadaniaString, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            if (!SaveBadanieToBaseWithoutCheck(false, true))
                return false;
            MainWindowRef.Session?.Activity?.LogActivity(activity, IdBadania, datasetBadanie);
            return true;
        }

        #region IDockWindowContentAction

        /// <summary>
        /// A study with changes is checked and saved as its save button does.
        /// </summary>
        public void Save()
        {
            if (HasChanges())
                CheckAndSaveBadanieWithMessages();
        }

        /// <summary>
        /// A study with changes is saved as it stands, with no check and no message.
        /// </summary>
        public void AutoSave()
        {
            if (CanSave && HasChanges() && SaveBadanieToBaseWithoutCheck(false, false))
                MainWindowRef.Session?.Activity?.LogActivity(EnumActivity.StudyAutoSave, IdBadania, datasetBadanie);
        }

        #endregion

        #region IDockWindowContent

        public MenuBarModelView TopMenuBar { get; } = new MenuBarModelView(Dock.Top);
        public MenuBarModelView BottomMenuBar { get; } = new MenuBarModelView(Dock.Bottom);
        public IDockWindowContent OwnerDockWindow => null;
        public DockWindow DockWindow { get; private set; }

        /// <summary>
        /// The study's window: the cards to choose from on the left, the card shown on the right.
        /// </summary>
        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            if (DockWindow != parentOfContent)
                parentOfContent.OnClosed += (s, e) => CloseBadanie();
            DockWindow = parentOfContent;
            var cards = new ListBox { DisplayMemberPath = nameof(KartaBadania.Title), MinWidth = 150 };
            cards.ItemContainerStyle = new Style(typeof(ListBoxItem));
            cards.ItemContainerStyle.Setters.Add(new Setter(UIElement.VisibilityProperty, new Binding(nameof(KartaBadania.VisibleOnTab))));
            cards.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(KartyBadania)) { Source = this });
            cards.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(CurrentKarta)) { Source = this, Mode = BindingMode.OneWay });
            var itemStyle = new Style(typeof(ListBoxItem));
            itemStyle.Setters.Add(new Setter(UIElement.VisibilityProperty, new Binding(nameof(KartaBadania.VisibleOnTab))));
            cards.ItemContainerStyle = itemStyle;
            // The cards are a plain list: a study tells of cards it inserted or removed, and the list reads them anew.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(KartyBadania))
                    cards.Items.Refresh();
            };
            cards.SelectionChanged += (s, e) =>
            {
                if (cards.SelectedItem is KartaBadania karta && karta != _currentKarta && karta.Enabled)
                    ShowKartaBadania(karta);
            };
            _contentHost = new ContentControl();
            _helpHost = new StackPanel();
            ShowContent();
            var panel = new DockPanel();
            DockPanel.SetDock(cards, Dock.Left);
            panel.Children.Add(cards);
            DockPanel.SetDock(_helpHost, Dock.Top);
            panel.Children.Add(_helpHost);
            panel.Children.Add(_contentHost);
            return panel;
        }

        /// <summary>
        /// Closes the study's window, which closes the study; a study never shown is closed here.
        /// </summary>
        public void CloseContent()
        {
            if (DockWindow == null)
                CloseBadanie();
            else
                DockWindow.Close(this);
        }

        /// <summary>
        /// Called when the study's window closes: the card shown is closed; a document releases
        /// here what it holds (such as the lock on its parent study).
        /// </summary>
        public virtual void CloseBadanie()
        {
            _currentKarta?.CloseKartaBadania();
            // The lock the document factory took for an opening for editing goes with the window.
            if (!IsPreviewMode && IdBadania >= 0)
                MainWindowRef.Session?.UnBlockStudy(IdBadania, "badania");
        }

        partial void ShowKarta(KartaBadania karta) => ShowContent();

        private void ShowContent()
        {
            if (_contentHost == null)
                return;
            _contentHost.Content = BadanieContent is IBadanieContent content ? content.GetViewControl()
                : BadanieContent is IKDocument document ? document.GetViewControl() : BadanieContent;
            if (_helpKarta != null)
                _helpKarta.PomocDoKarty.CollectionChanged -= PomocDoKarty_CollectionChanged;
            _helpKarta = _currentKarta;
            AutomaticHelpTextToCard();
            if (_helpKarta != null)
                _helpKarta.PomocDoKarty.CollectionChanged += PomocDoKarty_CollectionChanged;
            ShowHelp();
        }

        private void PomocDoKarty_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => ShowHelp();

        /// <summary>
        /// The card's horizontal hints (e.g. DJ-7's import from the Disfluency Analyzer) stand above it, with their buttons.
        /// </summary>
        private void ShowHelp()
        {
            _helpHost.Children.Clear();
            foreach (var help in _helpKarta?.PomocDoKarty.Where(x => x.Typ == KartaElementPomocyTyp.HorizontalHelp).OrderByDescending(x => x.Priority) ?? Enumerable.Empty<KartaElementPomocy>())
                _helpHost.Children.Add(help.CreateWindowForInformation());
        }

        #endregion
    }
}
