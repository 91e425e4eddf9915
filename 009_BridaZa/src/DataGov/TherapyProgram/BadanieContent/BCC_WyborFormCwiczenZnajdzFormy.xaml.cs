/*
 * Searches a therapy program document for exercise forms whose Cwiczenie, Opis or Pomoce text
 * contains any typed word, and fills the FindForm list of the VmZarzadzaj held as DataContext.
 * Typing sets Filter, which restarts a DispatcherTimer, and the timer's tick runs RefreshList,
 * which stops it again, so a burst of keystrokes costs one search. The list is also rebuilt when
 * the control loads and when LimitFilter changes. Each time a VmZarzadzaj becomes the DataContext,
 * the bottom menu gets save and cancel buttons bound to its commands.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using BridaZa.Authentication;
using BridaZa.DataGov.TherapyProgram.Structure;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.Documents.General;
using BridaZa.MainContentGov.Ustawienia;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using PropertyChanged;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BridaZa.DataGov.TherapyProgram.BadanieContent
{
    /// <summary>
    /// Logika interakcji dla klasy BCC_WyborFormCwiczenZnajdzFormy.xaml
    /// </summary>
    public partial class BCC_WyborFormCwiczenZnajdzFormy : UserControl, IBadanieContent, IDockWindowContentSetting, INotifyPropertyChanged
    {


        /// <summary>
        /// Debounce delay in milliseconds, read in the constructor; without an identity it stays 0,
        /// as does the result limit.
        /// </summary>
        private uint _dispatcherTimerWaitingTime;
        private DispatcherTimer? _dispatcherTimer;
        private int _limitFilter;
        /// <summary>
        /// Starts as null, so the empty string assigned on Loaded counts as a change.
        /// </summary>
        private string _filter;
        private DockWindow? _dockWindow;

        public MenuBarModelView? TopMenuBar => null;
        public MenuBarModelView? BottomMenuBar => _bottomMenuBar;
        private readonly MenuBarModelView _bottomMenuBar = new MenuBarModelView();
        IDockWindowContentSetting? IDockWindowContentSetting.Parent => null;
        public string Title => "Programy terapii - znajdź formy ćwiczeń";
        public string ShortTitle => "Programy terapii";

        public event PropertyChangedEventHandler? PropertyChanged;

        public BCC_WyborFormCwiczenZnajdzFormy()
        {
            InitializeComponent();
            this._dispatcherTimer = new DispatcherTimer();
            this._dispatcherTimer.Tick += new EventHandler(this._dispatcherTimer_Tick);
            var currentIdentity = (KomIdentity)System.Threading.Thread.CurrentPrincipal.Identity;
            if (currentIdentity != null)
            {
                int limit = currentIdentity.Settings.GetValue<int>("TherapyProgramFilterLimit");
                this._dispatcherTimerWaitingTime = Convert.ToUInt32(DalbeBex.Configuration.Parameter.DelayTime);
                // The setter calls RefreshList, which returns early, after stopping the timer,
                // while no VmZarzadzaj DataContext is set.
                this.LimitFilter = limit;
            }

            this.Loaded += new RoutedEventHandler(this.BCC_WyborFormCwiczenZnajdzFormy_Loaded);
            base.DataContextChanged += new DependencyPropertyChangedEventHandler(BCC_WyborFormCwiczenZnajdzFormy_DataContextChanged);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void BCC_WyborFormCwiczenZnajdzFormy_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other value, null included, leaves the previous buttons in place.
            if (!(e.NewValue is VmZarzadzaj vmZarzadzaj)) return;
            var bottomMenu = this.BottomMenuBar;
            if (bottomMenu is null)
                return;
            // Cleared first so a later VmZarzadzaj does not add a second pair of buttons.
            bottomMenu.Clear();
            bottomMenu.AddItem(new ButtonItem()
            {
                Command = vmZarzadzaj.BtAddFound,
                Text = "ZAPISZ"
            }, MenuPositionEnum.Right);
            bottomMenu.AddItem(new ButtonItem()
            {
                Command = vmZarzadzaj.BtCancel,
                Text = "ANULUJ"
            }, MenuPositionEnum.Right);
        }

        private void BCC_WyborFormCwiczenZnajdzFormy_Loaded(object sender, RoutedEventArgs e)
        {
            // If this changes the value it starts the timer, but the immediate RefreshList stops
            // it, so the unfiltered list, capped at LimitFilter, appears at once.
            Filter = "";
            RefreshList();
        }

        StyleResources? IBadanieContent.StyleDefinition => null;

        FrameworkElement IBadanieContent.GetViewControl()
        {
            return this;
        }

        private void _dispatcherTimer_Tick(object? sender, EventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Each keystroke goes through Filter and so restarts the debounce timer.
        /// </summary>
        private void ExtendedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Filter = ((TextBox)sender).Text;
        }

        public int LimitFilter
        {
            get => _limitFilter;
            set
            {
                if (_limitFilter == value) return;
                _limitFilter = value;
                OnLimitFilterChanged();
                OnPropertyChanged("LimitFilter");
            }
        }

        private void OnLimitFilterChanged()
        {
            RefreshList();
        }

        public string Filter
        {
            get => _filter;
            set
            {
                // Ordinal comparison, so a change of letter case alone still restarts the timer.
                if (string.Equals(_filter, value, StringComparison.Ordinal)) return;
                _filter = value;
                OnFilterChanged();
                OnPropertyChanged("Filter");
            }
        }

        private void OnFilterChanged()
        {
            // Stopping and restarting resets the countdown, so only the last keystroke of a burst
            // leads to a tick.
            if (_dispatcherTimer.IsEnabled)
                _dispatcherTimer.Stop();
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(_dispatcherTimerWaitingTime);
            _dispatcherTimer.Start();
        }

        private void RefreshList()
        {
            using (new WaitCursor())
            {
                // Stopped here so calls from Loaded or LimitFilter also cancel a pending tick.
                _dispatcherTimer.Stop();
                // When any of these is missing the method returns before Clear, so the old results
                // stay.
                if (!(DataContext is VmZarzadzaj myCo)) return;
                if (myCo.Proba == null) return;
                if (Filter == null) return;
                if (myCo.FindForm == null) return;
                myCo.FindForm.Items.Clear();
                // The program document is parsed again on each refresh from a resource chosen by
                // TypBadania.
                Therapy therapy = Therapy.CreateTherapyProgram(DocumentVersions.StreamFromResource(DocumentVersions.GetPathForTherapyFile(myCo.TypBadania, 13)));
                // Both hyphen kinds and the three quote characters are removed here and in the
                // searched fields, so a typed "w-piłkę" and a stored "wpiłkę" match.
                var split = Filter.Replace("‑", "").Replace("-", "").Replace("„", "").Replace("”", "").Replace("\"", "").Split(new []{' '},StringSplitOptions.RemoveEmptyEntries);
                // Words are regex-escaped and joined with "|", so any one word matches: "piłka
                // koło" becomes "piłka|koło". A blank filter gives an empty pattern.
                var filter = string.Join("|",split.Select(Regex.Escape));
                foreach (var cel in therapy.CeleOgolne)
                {
                    foreach (var cs in cel.CeleSzczegolowe)
                    {
                        foreach (var proba in cs.Proba)
                        {
                            foreach (var umiejetnosci in proba.Umiejetnosci)
                            {
                                foreach (var fc in umiejetnosci.FormyCwiczen)
                                {
                                    var opis = fc.Opis?.Replace("‑", "")?.Replace("-", "")?.Replace("„", "")?.Replace("”", "")?.Replace("\"", "");
                                    var nazwa = fc.Cwiczenie?.Replace("‑", "")?.Replace("-","")?.Replace("„", "")?.Replace("”", "")?.Replace("\"", "");
                                    var pomoce = fc.Pomoce?.Replace("‑", "")?.Replace("-", "")?.Replace("„", "")?.Replace("”", "")?.Replace("\"", "");

                                    // An empty pattern accepts every form; otherwise one matching
                                    // field is enough, case-insensitively, and a null field never
                                    // matches.
                                    if (string.Empty == filter
                                        || (nazwa != null && Regex.Match(nazwa, filter, RegexOptions.IgnoreCase | RegexOptions.Singleline).Success) 
                                        || (opis != null && Regex.Match(opis, filter, RegexOptions.IgnoreCase | RegexOptions.Singleline).Success)
                                        || (pomoce != null && Regex.Match(pomoce, filter, RegexOptions.IgnoreCase | RegexOptions.Singleline).Success)
                                       )
                                    {
                                        myCo.FindForm.Items.Add(fc);
                                    }

                                    // Checked after every visited form, matched or not; with
                                    // LimitFilter 0 the walk ends after the first form.
                                    if (myCo.FindForm.Items.Count >= LimitFilter) return;
                                }
                            }
                        }
                    }
                }
            }
        }

        public DockWindow? DockWindow
        {
            get => _dockWindow;
            private set
            {
                if (Equals(_dockWindow, value)) return;
                _dockWindow = value;
                OnPropertyChanged("DockWindow");
            }
        }

        /// <summary>
        /// Stores the hosting window in DockWindow, raising PropertyChanged on a change, and
        /// returns this control as its content.
        /// </summary>
        public UIElement? GetDockWindowContent(DockWindow parentOfContent)
        {
            DockWindow = parentOfContent;
                return this;
        }
        public IDockWindowContent? OwnerDockWindow => null;
        public bool CanChange => true;

        public void CloseContent()
        {
        }
        public void BeforeChangeContent()
        {
        }
    }
}
