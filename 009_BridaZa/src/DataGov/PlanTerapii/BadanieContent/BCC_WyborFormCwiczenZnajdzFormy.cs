/*
 * Searches every exercise form of a freshly built therapy plan for the words the user types, fills
 * the view model's FindForm list and stops at a configured limit. Each change to Filter restarts a
 * DispatcherTimer. Once typing pauses for the configured wait, the tick runs RefreshList, which
 * stops the timer and rebuilds the list. The VmZarzadzaj DataContext supplies the test type, the
 * result list, and the Save and Cancel commands for the bar menu that the dock window gets as its
 * bottom menu.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CSharpClasses.Common;
using BridaZa.DataGov.PlanTerapii.Structure;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;
using BridaZa.MainContentGov.Ustawienia;
using BridaZa.MainContentGov.Ustawienia.BarMenu;
using System.Threading;

namespace BridaZa.DataGov.PlanTerapii.BadanieContent
{
    /// <summary>
    /// Logika interakcji dla klasy BCC_WyborFormCwiczenZnajdzFormy.xaml
    /// </summary>
    public partial class BCC_WyborFormCwiczenZnajdzFormy : UserControl, IBadanieContent, IDockWindowContentSetting, System.ComponentModel.INotifyPropertyChanged
    {
        private BarMenu _barMenu = null;
        /// <summary>
        /// Debounce delay in milliseconds, read from StudyListTimeWaitBeforeSearch. It stays 0 if
        /// the value does not parse, and then the search runs on the next dispatcher pass after
        /// each keystroke.
        /// </summary>
        private int _dispatcherTimerWaitingTime;
        private DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// Maximum number of found forms. If PlanTerapiiFilterLimit does not parse, the limit is 0,
        /// and RefreshList then stops after the first form it examines.
        /// </summary>
        private int _LimitFilter;
        private string _Filter;

        public BCC_WyborFormCwiczenZnajdzFormy()
        {
            InitializeComponent();

            _barMenu = new BarMenu();

            _dispatcherTimer = new DispatcherTimer();
            _dispatcherTimer.Tick += _dispatcherTimer_Tick;

            var id = (KomIdentity)Thread.CurrentPrincipal.Identity;
            if (id != null)
            {
                int ptLimit;
                int.TryParse(id.Settings.GetValue("PlanTerapiiFilterLimit").ToString(), out ptLimit);

                int.TryParse(id.Settings.GetValue("StudyListTimeWaitBeforeSearch").ToString(), out _dispatcherTimerWaitingTime);

                // This goes through the property, which calls RefreshList. Filter is still null
                // here, so that call returns at its guard without searching.
                LimitFilter = ptLimit;
            }

            this.Loaded += BCC_WyborFormCwiczenZnajdzFormy_Loaded;
            this.DataContextChanged += BCC_WyborFormCwiczenZnajdzFormy_DataContextChanged;
        }

        private void BCC_WyborFormCwiczenZnajdzFormy_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is VmZarzadzaj))
            {
                return;
            }

            VmZarzadzaj vm = (VmZarzadzaj)e.NewValue;

            // Cleared before adding, so a later DataContext change replaces the two buttons
            // instead of adding duplicates.
            this._barMenu.Clear();
            this._barMenu.AddButton(BarMenuButton.Save, vm.BtAddFound, TextAlignment.Center);
            this._barMenu.AddButton(BarMenuButton.Cancel, vm.BtCancel, TextAlignment.Center);
        }

        private void BCC_WyborFormCwiczenZnajdzFormy_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces the initial null so that RefreshList's guard passes. The direct RefreshList
            // call shows results at once and also stops the timer this assignment just started.
            this.Filter = "";
            this.RefreshList();
        }

        #region interface

        StyleResources IBadanieContent.StyleDefinition
        {
            get { return null; }
        }

        FrameworkElement IBadanieContent.GetViewControl()
        {
            return this;
        }
        #endregion

        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.RefreshList();
        }

        #region interface user

        private void ExtendedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.Filter = ((TextBox)(sender)).Text;
        }

        #endregion

        public int LimitFilter
        {
            get
            {
                return _LimitFilter;
            }

            set
            {
                if (_LimitFilter == value)
                {
                    return;
                }
                _LimitFilter = value;
                this.OnLimitFilterChanged();
                this.OnPropertyChanged("LimitFilter");
            }
        }

        private void OnLimitFilterChanged()
        {
            RefreshList();
        }

        public string Filter
        {
            get
            {
                return _Filter;
            }

            set
            {
                // Only a real text change, compared ordinally, restarts the debounce; a change of
                // letter case counts as a change.
                if (string.Equals(_Filter, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Filter = value;
                this.OnFilterChanged();
                this.OnPropertyChanged("Filter");
            }
        }

        private void OnFilterChanged()
        {
            // Stopping and restarting resets the countdown, so each keystroke delays the search by
            // the full wait time.
            if (_dispatcherTimer.IsEnabled)
            {
                _dispatcherTimer.Stop();
            }
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(this._dispatcherTimerWaitingTime);
            _dispatcherTimer.Start();
        }

        private void RefreshList()
        {
            using (new WaitCursor())
            {
                // Stopped first so that a pending tick does not repeat a refresh started by Loaded
                // or LimitFilter; this makes the timer one-shot.
                _dispatcherTimer.Stop();
                VmZarzadzaj vmZarzadzaj = this.DataContext as VmZarzadzaj;
                // Returns and leaves the previous results in place when the view model, trial,
                // filter or result list is missing.
                if (vmZarzadzaj == null || 
                    vmZarzadzaj.Proba == null ||
                    this.Filter == null ||
                    vmZarzadzaj.FindForm == null)
                {
                    return;
                }
                vmZarzadzaj.FindForm.Items.Clear();
                // The plan is rebuilt from the test type on every refresh, and its whole tree of
                // general goals, specific goals, trials and skills is walked.
                Structure.PlanTerapii plan = Structure.PlanTerapii.CreatePlanTerapii(vmZarzadzaj.TypBadania);

                // Strips ASCII and non-breaking hyphens, low and high double quotes and straight
                // quotes, then splits on spaces. For example, "auto-bus kot" gives the pattern
                // \b(autobus|kot)\b, with each word escaped so it matches literally. An empty
                // filter gives \b()\b, which matches at any word boundary, so every form
                // containing a word character is listed.
                string[] lista = this.Filter.Replace("‑", "").Replace("-", "").Replace("„", "").Replace("”", "").Replace("\"", "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string sRegulary = @"\b(" + String.Join("|", lista.Select(s => System.Text.RegularExpressions.Regex.Escape(s))) + @")\b";

                foreach (var celOgolny in plan.CeleOgolne)
                {
                    foreach (var celSzczegolowy in celOgolny.CeleSzczegolowe)
                    {
                        foreach (var proba in celSzczegolowy.Proba)
                        {
                            foreach (var umiejetnosc in proba.Umiejetnosci)
                            {
                                foreach (var formyCwiczen in umiejetnosc.FormyCwiczen)
                                {
                                    // The same characters are stripped from the three texts, so a
                                    // word typed with or without a hyphen or quotes still matches.
                                    string opis = formyCwiczen.Opis.Replace("‑", "").Replace("-", "").Replace("„", "").Replace("”", "").Replace("\"", "");
                                    string cwiczenie = formyCwiczen.Cwiczenie.Replace("‑", "").Replace("-", "").Replace("„", "").Replace("”", "").Replace("\"", "");
                                    string pomoce = formyCwiczen.Pomoce.Replace("‑", "").Replace("-", "").Replace("„", "").Replace("”", "").Replace("\"", "");

                                    // A form is listed when any searched word appears as a whole
                                    // word, ignoring case, in the exercise, description or aids
                                    // text.
                                    if (string.Empty == sRegulary || 
                                        System.Text.RegularExpressions.Regex.Match(cwiczenie, sRegulary, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline).Success ||
                                        System.Text.RegularExpressions.Regex.Match(opis, sRegulary, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline).Success ||
                                        System.Text.RegularExpressions.Regex.Match(pomoce, sRegulary, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline).Success)
                                    {
                                        vmZarzadzaj.FindForm.Items.Add(formyCwiczen);
                                    }

                                    // Checked after every form, whether or not it was added, so
                                    // with a limit of 5 the walk ends right after the fifth match
                                    // is added. The return also leaves the wait-cursor scope.
                                    if (vmZarzadzaj.FindForm.Items.Count >= this.LimitFilter)
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var eh = PropertyChanged;
            if (eh != null)
            {
                eh(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #region IDockWindowContent implement
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        DockWindow parentDockWindow;
        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            // Remembers the hosting dock window and returns this control as its content.
            parentDockWindow = parentOfContent;
            return this;

        }

        public FrameworkElement GetDockWindowMenu()
        {
            return null;
        }

        public FrameworkElement GetDockWindowBottomMenu()
        {
            return this._barMenu;
        }

        public IDockWindowContent OwnerDockWindow
        {
            get { return null; }

        }

        public bool CanChange
        {
            get { return true; }
        }

        public void CloseContent()
        {
        }
        #endregion

        public void BeforeChangeContent()
        {
        }
    }

}
