/*
 * Loads the dictionary of per-sphere therapy-plan texts, and provides the WPF dock-window screens
 * that browse and edit a therapy plan. PlanyTerapiiListaTypow picks a study type and opens
 * PlanyTerapiiCeleOgolneWinContent, which builds the plan, locks it to the user's session and
 * shows one button per general goal. A click opens PlanyTerapiiCeleSzczegoloweWinContent, sharing
 * the same Plan instance, which lays the detailed goals out in an age-by-category grid and opens
 * the attempt editor. The session lock is released through PlanyTerapiiListaTypow.ResetSession,
 * which the other screens reach through BeforeChangeContent, a window closing, or the list's back
 * command. All navigation goes through UstawieniaDockWindow.ChangeContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaZa.DataGov.PlanTerapii.Structure;
using CSharpClasses.Common;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;
using System.Windows.Input;
using System.Windows;
using BridaZa.MainContentGov.Badania;
using System.ComponentModel;
using System.Windows.Controls;
using BridaZa.DataGov.PlanTerapii.Structure.Base;
using BridaZa.DataGov.PlanTerapii.Structure.Initializer;

namespace BridaZa.MainContentGov.Ustawienia.UstPlanTerapii
{
    //============================================================================================================
    //
    class DBPlanTerapii : IDisposable
    {
        //------------------------------------------------------------------------------------------------------------
        bridazaDataSet.slownik_korp_ptDataTable slownikKORPPT;

        //------------------------------------------------------------------------------------------------------------
        public void LoadSlownik()
        {
            // Fills the table from the database, then makes sure the table has a row for each of
            // the seven spheres 'A' through 'G'. Missing rows are created in the in-memory table.
            // Each row, old or new, is passed to RegenerateDBRow. For example, if only rows for A
            // and C come back from the database, new rows are added for B and D through G.
            // GetSferaRow and GetTekstyPDSferaPW depend on this call having run first, since it is
            // the only place that sets slownikKORPPT.
            SlownikKORPPTDef listaSlownikDef = new SlownikKORPPTDef();
            slownikKORPPT = new bridazaDataSet.slownik_korp_ptDataTable();
            BridaZa.bridazaDataSetTableAdapters.slownik_korp_ptTableAdapter slownikKORPPTTableAdapter = new BridaZa.bridazaDataSetTableAdapters.slownik_korp_ptTableAdapter();
            slownikKORPPTTableAdapter.Fill(slownikKORPPT);

            for (char sfera = 'A'; sfera <= 'G'; sfera++)
            {
                bridazaDataSet.slownik_korp_ptRow row;
                // The filter string is built from a letter in the A–G range, so the quoted value
                // never contains a quote character.
                System.Data.DataRow[] rows = slownikKORPPT.Select("sfera='" + sfera + "'");
                if (rows.Length == 0)
                {
                    row = slownikKORPPT.Newslownik_korp_ptRow();
                    row.sfera = sfera.ToString();
                    slownikKORPPT.Addslownik_korp_ptRow(row);
                }
                else
                    row = (bridazaDataSet.slownik_korp_ptRow)rows[0];

                // Existing and newly added rows both go through RegenerateDBRow. That gives every
                // sphere's row the same handling, whether or not it came from the database.
                listaSlownikDef.RegenerateDBRow(row, sfera, false);
            }
        }

        //------------------------------------------------------------------------------------------------------------
        private bridazaDataSet.slownik_korp_ptRow GetSferaRow(char sfera)
        {
            // Returns the first row whose sfera matches. Once LoadSlownik has run, any letter from
            // A to G has a row, so the exception below is raised only for other letters.
            System.Data.DataRow[] rows = slownikKORPPT.Select("sfera='" + sfera + "'");
            if (rows.Length == 0)
                throw new Exception("Brak zasobów!");

            return (bridazaDataSet.slownik_korp_ptRow)(rows[0]);
        }

        //------------------------------------------------------------------------------------------------------------
        public TekstyPDSferaPW GetTekstyPDSferaPW(char sfera, int PW)
        {
            // Reads the sphere's shared texts directly, then reads the age-level texts from
            // columns whose names start with the prefix from PoziomWiekowyKORP.ConvertIntToString.
            // With a prefix P, it reads PUST5B and POdpPN1 through POdpPN6. Each cell goes through
            // ToString, so a database null becomes an empty string. odpPN must already hold at
            // least six slots.
            TekstyPDSferaPW val = new TekstyPDSferaPW();

            bridazaDataSet.slownik_korp_ptRow row = GetSferaRow(sfera);

            val.ust3_CelOgolny = row["UST3_CelOgolny"].ToString();
            val.ust5A_TekstDefPozWieku = row["UST5A_TekstDefPozWieku"].ToString();
            val.ust6A_TekstPDPozytywny = row["UST6A_TekstPDPozytywny"].ToString();
            val.ust6B_TekstPDNegatywny = row["UST6B_TekstPDNegatywny"].ToString();
            // The age level selects a family of columns, not a row. Every level's texts sit side
            // by side in the same sphere row.
            string poziom = PoziomWiekowyKORP.ConvertIntToString(PW);
            val.ust5B_PoziomSlownie = row[poziom + "UST5B"].ToString();
            val.odpPN[0] = row[poziom + "OdpPN1"].ToString();
            val.odpPN[1] = row[poziom + "OdpPN2"].ToString();
            val.odpPN[2] = row[poziom + "OdpPN3"].ToString();
            val.odpPN[3] = row[poziom + "OdpPN4"].ToString();
            val.odpPN[4] = row[poziom + "OdpPN5"].ToString();
            val.odpPN[5] = row[poziom + "OdpPN6"].ToString();

            return val;

        }

        //------------------------------------------------------------------------------------------------------------
        void IDisposable.Dispose()
        {
            Console.WriteLine("DBPlanTerapii::Dispose");
            // Releases the dictionary table created in LoadSlownik.
            this.slownikKORPPT.Dispose();

        }
    }


    //============================================================================================================
    //
    public partial class PlanyTerapiiCeleOgolneWinContent : UserControl, IDockWindowContentSetting, INotifyPropertyChanged
    {
        //------------------------------------------------------------------------------------------------------------
        //
        MainWindow _mainWindow;
        /// <summary>
        /// Navigation host. It is used to switch screens and to look up other screens it holds,
        /// such as PlanyTerapiiListaTypow.
        /// </summary>
        UstawieniaDockWindow _mainContent;

        //------------------------------------------------------------------------------------------------------------
        //  
        DockWindow _parentDockWindow;


        //------------------------------------------------------------------------------------------------------------
        BridaZa.MainContentGov.Badania.BadanieType _badanieType;

        /// <summary>
        /// Plan shown by this screen. It is created on first load, and also handed to the
        /// detailed-goals screen, so both screens work on the same instance.
        /// </summary>
        DataGov.PlanTerapii.Structure.PlanTerapii _Plan = null;
        public DataGov.PlanTerapii.Structure.PlanTerapii Plan
        {
            get { return _Plan; }
            set
            {
                // Assigning an equal value does nothing. That avoids rebuilding the buttons and
                // raising PropertyChanged with no real change.
                if (object.Equals(_Plan, value))
                    return;

                _Plan = value;
                OnPlanChanged();
                this.OnPropertyChanged("Plan");
            }
        }

        private MainContentGov.Ustawienia.BarMenu.BarMenu _barMenu;

        //------------------------------------------------------------------------------------------------------------
        //
        ICommand btBackCommand = null;

        private void OnPlanChanged()
        {
            // Rebuilds the menu from scratch on each plan change: one styled button per general
            // goal, holding its Title and SubTitle.
            gridMain.Children.Clear();
            
            foreach (DataGov.PlanTerapii.Structure.PlanTerapiiCelOgolny val in Plan.CeleOgolne)
            {
                System.Windows.Controls.Button button = new System.Windows.Controls.Button()
                {
                    Style = (Style)Application.Current.FindResource("StyleButtonMenuSetting"),
                    DataContext = val
                };
                StackPanel spanel = new StackPanel();
                button.Content = spanel;
                // The goal is stored both as DataContext and Tag. but_Click reads DataContext to
                // pass the goal on to the detailed screen.
                button.Tag = val;

                TextBlock txt1 = new TextBlock()
                {
                    Text = val.Title,
                    Style = (Style)Application.Current.FindResource("StyleTextBlockMenuTitle")
                };
                spanel.Children.Add(txt1);
                TextBlock txt2 = new TextBlock()
                {
                    Text = val.SubTitle,
                    Style = (Style)Application.Current.FindResource("StyleTextBlockMenuSubTitle")
                };
                spanel.Children.Add(txt2);

                button.Click += new RoutedEventHandler(but_Click);

                this.gridMain.Children.Add(button);
            }

        }

        //------------------------------------------------------------------------------------------------------------
        public PlanyTerapiiCeleOgolneWinContent(BridaZa.MainContentGov.Badania.BadanieType badanieType, MainWindow mainWindow, UstawieniaDockWindow mainContent)
            : this(badanieType, mainWindow, mainContent, null)
        {

        }

        //------------------------------------------------------------------------------------------------------------
        public PlanyTerapiiCeleOgolneWinContent(BridaZa.MainContentGov.Badania.BadanieType badanieType, MainWindow mainWindow, UstawieniaDockWindow mainContent, ICommand backCommand)
        {
            // The Back button is added to the bottom bar only when a back command is supplied. The
            // three-argument constructor passes null, so that form has no Back button.
            InitializeComponent();

            this._mainWindow = mainWindow;
            this._mainContent = mainContent;

            this._badanieType = badanieType;

            this._barMenu = new BridaZa.MainContentGov.Ustawienia.BarMenu.BarMenu();
            //--
            if (backCommand != null)
            {
                this.btBackCommand = backCommand;
                this._barMenu.AddButton(Ustawienia.BarMenu.BarMenuButton.Back, this.btBackCommand, System.Windows.TextAlignment.Center);
            }

        }

        bool IDockWindowContentSetting.CanChange
        {
            // This screen reports false here, while the detailed-goals screen reports true.
            get { return false; }
        }

        void IDockWindowContentSetting.BeforeChangeContent()
        {
            // Asks the type list, if it is still hosted, to release the session lock held by this
            // screen's Plan.
            PlanyTerapiiListaTypow listType = this._mainContent.FindContent(typeof(PlanyTerapiiListaTypow)) as PlanyTerapiiListaTypow;
            if (listType != null)
                listType.ResetSession();
        }

        public System.Windows.UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            // Keeps the hosting dock window. UserControl_Loaded later subscribes to its OnClosing
            // event, so this call must come before the control loads.
            this._parentDockWindow = parentOfContent;
            return this;
        }
        public System.Windows.FrameworkElement GetDockWindowMenu()
        {
            return null;
        }
        public System.Windows.FrameworkElement GetDockWindowBottomMenu()
        {
            return _barMenu;
        }

        public IDockWindowContent OwnerDockWindow
        {
            get { return null; }
        }

        public void CloseContent()
        {
        }

            
        private void but_Click(object sender, RoutedEventArgs e)
        {
            using (new CSharpClasses.Common.WaitCursor())
            {
                System.Windows.Controls.Button bt = sender as System.Windows.Controls.Button;
                // The detailed screen gets the same Plan and back command. Its DataContext is set
                // to the clicked goal before navigation, and that change is what builds its grid.
                PlanyTerapiiCeleSzczegoloweWinContent pTerapiiList = new PlanyTerapiiCeleSzczegoloweWinContent(this._mainWindow, this._mainContent, this.btBackCommand, this.Plan);
                pTerapiiList.DataContext = bt.DataContext;
                _mainContent.ChangeContent(pTerapiiList);
            }
        }

        //------------------------------------------------------------------------------------------------------------
        //

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when this screen is shown anew. The null check means the plan
            // is created and locked only once per instance.
            if (Plan == null)
            {
                Plan = DataGov.PlanTerapii.Structure.PlanTerapii.CreatePlanTerapii(this._badanieType, 2, false);

                this._parentDockWindow.OnClosing += this._parentDockWindow_OnClosing;       // przypisanie opery even

                // If the plan's files cannot be locked for the current session, the screen
                // navigates back at once. CurrentModyfied is then left unset.
                if (!Plan.SessionBlock(this._mainWindow.Session))
                {
                    _mainContent.ChangeContent(UstawieniaDockWindow.CONTENT.BACK, null);        // grupa plików jest zablokowana
                    return;
                }
                // Reached only after a lock was taken, so modifications are attributed to the user
                // for the locked plan.
                Plan.CurrentModyfied = PtModyfiedType.User;
            }
        }

        //------------------------------------------------------------------------------------------------------------
        //
        private void _parentDockWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ((IDockWindowContentSetting)this).BeforeChangeContent();
            //--
            this._parentDockWindow.OnClosing -= this._parentDockWindow_OnClosing;       // odpięcie opery even
        }

        //------------------------------------------------------------------------------------------------------------
        //
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }

    //============================================================================================================
    //
    public partial class PlanyTerapiiCeleSzczegoloweWinContent : UserControl, IDockWindowContentSetting
    {
        /// <summary>
        /// View model of the attempt editor opened from this screen. btBackExecute clears it, and
        /// BtFindAndAddExecute does nothing while it is null.
        /// </summary>
        DataGov.PlanTerapii.BadanieContent.VmZarzadzaj vmZarzadzaj = null;

        //------------------------------------------------------------------------------------------------------------
        //
        MainWindow _mainWindow;
        UstawieniaDockWindow _mainContent;

        //------------------------------------------------------------------------------------------------------------
        //  
        DockWindow _parentDockWindow;


        //------------------------------------------------------------------------------------------------------------
        DataGov.PlanTerapii.Structure.PlanTerapii Plan;

        /// <summary>
        /// Bottom bar holding Save and Cancel. Both are bound to this screen's own commands.
        /// </summary>
        private MainContentGov.Ustawienia.BarMenu.BarMenu _barMenu;

        //------------------------------------------------------------------------------------------------------------
        //
        ICommand btBackCommandUp = null;
        /// <summary>
        /// Each read returns a new RelayCommand. Can-execute comes from BtCanBack, so it depends on
        /// the command handed down by the previous screen.
        /// </summary>
        ICommand btBackCommand
        { get { return new DalbeBex.MVVM.RelayCommand(this.btBackExecute, this.BtCanBack); } }
        /// <summary>
        /// Also a new command on each read, and it can always execute.
        /// </summary>
        ICommand btSaveCommand
        { get { return new DalbeBex.MVVM.RelayCommand(this.btSaveExecute, delegate() { return true; }); } }


        //------------------------------------------------------------------------------------------------------------
        public PlanyTerapiiCeleSzczegoloweWinContent(MainWindow mainWindow, UstawieniaDockWindow mainContent, ICommand backCommand, DataGov.PlanTerapii.Structure.PlanTerapii plan)
        {
            InitializeComponent();

            this._mainWindow = mainWindow;
            this._mainContent = mainContent;

            this.Plan = plan;

            this._barMenu = new BridaZa.MainContentGov.Ustawienia.BarMenu.BarMenu();
            //--
            this.btBackCommandUp = backCommand;
            // Save and Cancel on this screen use the same commands that proba_ButtonClick later
            // hands to the attempt editor.
            this._barMenu.AddButton(Ustawienia.BarMenu.BarMenuButton.Save, this.btSaveCommand, System.Windows.TextAlignment.Center);
            this._barMenu.AddButton(Ustawienia.BarMenu.BarMenuButton.Cancel, this.btBackCommand, System.Windows.TextAlignment.Center);

            // The grid is built in the DataContextChanged handler rather than here, because the
            // general-goals screen sets DataContext after construction.
            this.DataContextChanged += PlanyTerapiiCeleSzczegoloweWinContent_DataContextChanged;
        }

        bool IDockWindowContentSetting.CanChange
        {
            get { return true; }
        }
        void IDockWindowContentSetting.BeforeChangeContent()
        {
            // Same release of the session lock as on the general-goals screen. It lets the type
            // list unlock the shared Plan when this screen is replaced.
            PlanyTerapiiListaTypow listType = this._mainContent.FindContent(typeof(PlanyTerapiiListaTypow)) as PlanyTerapiiListaTypow;
            if (listType != null)
                listType.ResetSession();
        }

        //------------------------------------------------------------------------------------------------------------
        //
        public void btSaveExecute()
        {
            // Writes the plan's data to its configuration first, then returns to the previous
            // screen.
            using (new CSharpClasses.Common.WaitCursor())
            {
                // Plan is the instance shared with the general-goals screen, so this save covers
                // edits made through any screen that holds it.
                this.Plan.SaveDataInformationToConfig();
                _mainContent.ChangeContent(UstawieniaDockWindow.CONTENT.BACK, null);
            }
        }

        //------------------------------------------------------------------------------------------------------------
        //
        public bool BtCanBack() { return this.btBackCommandUp != null && this.btBackCommandUp.CanExecute(this); }

        //------------------------------------------------------------------------------------------------------------
        //
        public void btBackExecute() { this.btBackExecute(null); }

        //------------------------------------------------------------------------------------------------------------
        //
        public void btBackExecute(object obj)
        {
            // Clearing the editor view model first makes a later BtFindAndAddExecute call return
            // without navigating. After that, the back command received from the caller runs, if
            // there is one.
            vmZarzadzaj = null;
            if (this.btBackCommandUp != null) btBackCommandUp.Execute(this);
        }

        #region interface IDockWindowContent

        public System.Windows.UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            this._parentDockWindow = parentOfContent;
            return this;
        }
        public System.Windows.FrameworkElement GetDockWindowMenu()
        {
            return null;
        }
        public System.Windows.FrameworkElement GetDockWindowBottomMenu()
        {
            return this._barMenu;
        }
        public IDockWindowContent OwnerDockWindow
        {
            get { return null; }
        }

        //------------------------------------------------------------------------------------------------------------
        public void CloseContent()
        {
        }

        #endregion


        private void PlanyTerapiiCeleSzczegoloweWinContent_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Rebuilds the whole grid for the new general goal. Column 0 and row 0 hold headers.
            // Each distinct IdAge gets a 4* column and each distinct category an auto-height row,
            // both in first-seen order. Each detailed goal's attempts go into the cell at its
            // category row and age column. For example, goals spanning ages a1 and a2 and
            // categories c1 and c2 give a 3-by-3 grid.
            DataGov.PlanTerapii.Structure.PlanTerapiiCelOgolny ceOgolny = e.NewValue as DataGov.PlanTerapii.Structure.PlanTerapiiCelOgolny;

            this.gridList.RowDefinitions.Clear();
            this.gridList.ColumnDefinitions.Clear();
            this.gridList.Children.Clear();

            //--
            Dictionary<string, int> IdAgeToColumn = new Dictionary<string, int>();
            Dictionary<int, int> IdCatToRow = new Dictionary<int, int>();
            
            //--
            this.gridList.ColumnDefinitions.Add(new ColumnDefinition());
            this.gridList.RowDefinitions.Add(new RowDefinition());

            //--
            this.gridList.ColumnDefinitions[0].Width = new GridLength(3D, GridUnitType.Star);

            //--
            Elementy.PtSzczHeaderCorner rsczHeaderCorner= new Elementy.PtSzczHeaderCorner();
            this.gridList.Children.Add(rsczHeaderCorner);
            Grid.SetRow(rsczHeaderCorner, 0);
            Grid.SetColumn(rsczHeaderCorner, 0);

            foreach (DataGov.PlanTerapii.Structure.PlanTerapiiCelSzczegolowy cs in ceOgolny.CeleSzczegolowe)
            {
                if (!IdAgeToColumn.ContainsKey(cs.IdAge))
                {
                    ColumnDefinition columnDef = new ColumnDefinition() { Width = new GridLength(4D, GridUnitType.Star) };
                    this.gridList.ColumnDefinitions.Add(columnDef);
                    //--
                    Elementy.PtSzczHeader rsczHeader = new Elementy.PtSzczHeader() { DataContext = cs };
                    this.gridList.Children.Add(rsczHeader);

                    // The new column is always the last one, so its index is Count - 1.
                    IdAgeToColumn.Add(cs.IdAge, this.gridList.ColumnDefinitions.Count - 1);
                    Grid.SetRow(rsczHeader, 0);
                    Grid.SetColumn(rsczHeader, IdAgeToColumn[cs.IdAge]);
                }

                if (!IdCatToRow.ContainsKey(cs.Category.IdCat))
                {
                    RowDefinition rowDef = new RowDefinition() { Height = new GridLength(1D, GridUnitType.Auto) };
                    this.gridList.RowDefinitions.Add(rowDef);
                    //--
                    Elementy.PtSzczHeaderRow rsczHeader = new Elementy.PtSzczHeaderRow() { DataContext = cs.Category };
                    this.gridList.Children.Add(rsczHeader);

                    IdCatToRow.Add(cs.Category.IdCat, this.gridList.RowDefinitions.Count - 1);
                    Grid.SetRow(rsczHeader, IdCatToRow[cs.Category.IdCat]);
                    Grid.SetColumn(rsczHeader, 0);
                }

                // A single-column UniformGrid stacks the attempts for this goal inside one cell,
                // giving them equal heights.
                System.Windows.Controls.Primitives.UniformGrid ugrid = new System.Windows.Controls.Primitives.UniformGrid() { Columns = 1 };
                foreach (DataGov.PlanTerapii.Structure.PlanTerapiiProba proba in cs.Proba)
                {
                    Elementy.IPtSzczProba eproba;
                    // Attempts whose Attempt and AttemptType are both null or empty get the
                    // button-only element. All others get the full element.
                    if ((proba.Attempt == null || proba.Attempt.Length == 0) && (proba.AttemptType == null || proba.AttemptType.Length == 0))
                        eproba = new Elementy.PtSzczProbaOnlyBt();
                    else
                        eproba = new Elementy.PtSzczProba();

                    eproba.DataContext = proba;
                    ugrid.Children.Add(eproba as UIElement);

                    // Count is read after this attempt is added, so every attempt gets a bottom
                    // border except the last. With three attempts, the values are 1<3, 2<3 and
                    // 3<3, giving true, true, false.
                    eproba.BottomBorder = ugrid.Children.Count < cs.Proba.Count;

                    // Each element's ButtonClick opens the editor for the attempt held in its
                    // DataContext.
                    eproba.ButtonClick += proba_ButtonClick;
                }
                // A goal with no attempts adds no cell content. Its cell is left for the
                // border-filling pass below.
                if (ugrid.Children.Count > 0)
                {
                    this.gridList.Children.Add(ugrid);
                    Grid.SetRow(ugrid, IdCatToRow[cs.IdCat]);
                    Grid.SetColumn(ugrid, IdAgeToColumn[cs.IdAge]);
                }
            }

            // Every age/category cell with no element gets a border with right and bottom
            // thickness 2, so the grid lines continue through empty cells. Each cell check scans
            // all children of the grid.
            for (int col = 1; col < this.gridList.ColumnDefinitions.Count; col++)
            {
                for (int row = 1; row < this.gridList.RowDefinitions.Count; row++)
                {
                    if ((from elemFill in this.gridList.Children.Cast<UIElement>()
                         where Grid.GetRow(elemFill) == row && Grid.GetColumn(elemFill) == col
                         select elemFill).FirstOrDefault() == null)
                    {
                        Border border = new Border() { BorderThickness = new Thickness(0, 0, 2, 2), BorderBrush = System.Windows.Media.Brushes.Black };
                        this.gridList.Children.Add(border);
                        Grid.SetColumn(border, col);
                        Grid.SetRow(border, row);
                    }
                }
            }
        }

        void proba_ButtonClick(object sender)
        {
            // Senders that are not a FrameworkElement are ignored. For the rest, DataContext must
            // be the PlanTerapiiProba set in the grid builder.
            FrameworkElement eproba = sender as FrameworkElement;
            if (eproba == null)
                return;

            PlanyTerapiiProbaWinContent pTerapii = new PlanyTerapiiProbaWinContent(this._mainWindow, this._mainContent);
            pTerapii.PlanTerapii = this.Plan;
            // The editor keeps a reference to the attempt from the grid in DataContextEdit, while
            // the view model below receives the result of its Clone.
            pTerapii.DataContextEdit = (DataGov.PlanTerapii.Structure.PlanTerapiiProba)eproba.DataContext;
            // The editor's Cancel and Save run this screen's back and save commands. Its
            // find-and-add action comes back to BtFindAndAddExecute here, which checks that this
            // view model is still set.
            this.vmZarzadzaj = new DataGov.PlanTerapii.BadanieContent.VmZarzadzaj()
            {
                BtCancel = this.btBackCommand,
                BtSave = this.btSaveCommand,
                BtCancelExecute = this.btBackExecute,
                BtFindAndAddExecute = this.BtFindAndAddExecute,
                CanBtAddExecute = true
            };
            this.vmZarzadzaj.SetProba(Plan.TypBadania, pTerapii.DataContextEdit.Clone());
            // Editing is enabled on the view model's attempt before it becomes the editor's
            // DataContext.
            this.vmZarzadzaj.Proba.CanEdit = true;
            pTerapii.DataContext = this.vmZarzadzaj;
            _mainContent.ChangeContent(pTerapii);
        }

        //------------------------------------------------------------------------------------------------------------
        //
        public void BtFindAndAddExecute(object obj)
        {
            using (new WaitCursor())
            {
                // After btBackExecute has cleared the view model, this returns without opening the
                // search screen.
                if (this.vmZarzadzaj == null)
                    return;

                DataGov.PlanTerapii.BadanieContent.BCC_WyborFormCwiczenZnajdzFormy BtZnajdziFormy = new DataGov.PlanTerapii.BadanieContent.BCC_WyborFormCwiczenZnajdzFormy();
                // The search screen shares the editor's view model. If the argument is not a
                // PlanTerapiiUmiejetnosc, Umiejetnosc is set to null.
                this.vmZarzadzaj.FindForm = new DataGov.PlanTerapii.BadanieContent.VmFindFormyCwiczen() { Umiejetnosc = (obj as DataGov.PlanTerapii.Structure.PlanTerapiiUmiejetnosc) };
                BtZnajdziFormy.DataContext = this.vmZarzadzaj;
                _mainContent.ChangeContent(BtZnajdziFormy);
            }
        }

        /// <summary>
        /// Empty virtual hooks for when this screen is activated or deactivated.
        /// </summary>
        public virtual void OnContentActivate() { }
        public virtual void OnContentDeactivate() { }
    }

    //============================================================================================================
    //
    public partial class PlanyTerapiiListaTypow : UserControl, IDockWindowContentSetting
    {
        //------------------------------------------------------------------------------------------------------------
        //
        MainWindow _mainWindow;
        UstawieniaDockWindow _mainContent;

        //------------------------------------------------------------------------------------------------------------
        //  
        DockWindow _parentDockWindow;

        private MainContentGov.Ustawienia.BarMenu.BarMenu _barMenu;

        //------------------------------------------------------------------------------------------------------------
        //
        public PlanyTerapiiListaTypow(MainWindow mainWindow, UstawieniaDockWindow mainContent)
        {
            InitializeComponent();

            this._mainWindow = mainWindow;
            this._mainContent = mainContent;

            this._barMenu = new BridaZa.MainContentGov.Ustawienia.BarMenu.BarMenu();
            // Back on this screen uses BtBackMenu. The same command is passed as the back command
            // of each general-goals screen opened from here.
            this._barMenu.AddButton(Ustawienia.BarMenu.BarMenuButton.Back, BtBackMenu, System.Windows.TextAlignment.Center);
        }

        /// <summary>
        /// A new RelayCommand on each read, always executable. Going back from a general-goals
        /// screen therefore runs btBackMenuExecute on this list.
        /// </summary>
        public System.Windows.Input.ICommand BtBackMenu
        { get { return new DalbeBex.MVVM.RelayCommand(this.btBackMenuExecute, delegate() { return true; }); } }

        //------------------------------------------------------------------------------------------------------------
        //
        public void btBackMenuExecute()
        {
            // When the general-goals screen is the one being left, its lock is released before
            // navigating back.
            if (_mainContent.CurrentContent is PlanyTerapiiCeleOgolneWinContent)
                this.ResetSession();

            _mainContent.ChangeContent(UstawieniaDockWindow.CONTENT.BACK, null);
        }

        //------------------------------------------------------------------------------------------------------------
        //
        public void ResetSession()
        {
            // Prefers the current screen, then searches the hosted screens for a general-goals
            // screen. It unlocks only when one is found and its Plan has been created.
            PlanyTerapiiCeleOgolneWinContent cOgolne = null;
            if (_mainContent.CurrentContent is PlanyTerapiiCeleOgolneWinContent)
            {
                cOgolne = _mainContent.CurrentContent as PlanyTerapiiCeleOgolneWinContent;
            }
            else
            {
                cOgolne = _mainContent.FindContent(typeof(PlanyTerapiiCeleOgolneWinContent)) as PlanyTerapiiCeleOgolneWinContent;
            }
            if (cOgolne != null && cOgolne.Plan != null)
                cOgolne.Plan.SessionUnblock(this._mainWindow.Session);
        }

        //------------------------------------------------------------------------------------------------------------
        //
        bool IDockWindowContentSetting.CanChange
        {
            // The type list reports false here, like the general-goals screen.
            get { return false; }
        }
        void IDockWindowContentSetting.BeforeChangeContent()
        {
            // Leaving this list always tries to release any lock held by a hosted general-goals
            // screen.
            ResetSession();
        }

        public System.Windows.UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            this._parentDockWindow = parentOfContent;
            return this;
        }
        public System.Windows.FrameworkElement GetDockWindowMenu()
        {
            return null;
        }
        public System.Windows.FrameworkElement GetDockWindowBottomMenu()
        {
            return _barMenu;
        }
        public IDockWindowContent OwnerDockWindow
        {
            get { return null; }
        }

        public void CloseContent()
        {
        }

        private void bt_Click(object sender, RoutedEventArgs e)
        {
            using (new CSharpClasses.Common.WaitCursor())
            {
                Button bt = sender as Button;
                BridaZa.MainContentGov.Badania.BadanieType badanieType;
                // The button's Name chooses the study type. Only KOSF and PTSF open a
                // general-goals screen; any other name returns without navigating.
                switch (bt.Name)
                {
                    case "KOSF":
                        badanieType = BridaZa.MainContentGov.Badania.BadanieType.PTSF; break;
                    case "PTSF":
                        badanieType = BridaZa.MainContentGov.Badania.BadanieType.PTSF; break;
                    default:
                        return;
                }

                // The general-goals screen gets BtBackMenu as its back command, so it shows a Back
                // button that leads here through btBackMenuExecute.
                PlanyTerapiiCeleOgolneWinContent pTerapiiList = new PlanyTerapiiCeleOgolneWinContent(badanieType, this._mainWindow, this._mainContent, BtBackMenu);
                _mainContent.ChangeContent(pTerapiiList);
            }
        }

    }

}
