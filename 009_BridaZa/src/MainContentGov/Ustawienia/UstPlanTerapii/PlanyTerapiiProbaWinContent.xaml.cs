/*
 * Provides the dock-window view for editing one therapy-plan trial, plus a helper that fills
 * default texts into dictionary rows. When the view's DataContext becomes a VmZarzadzaj, it
 * rebuilds its bottom bar menu. Save runs PlanTerapii.UpdateProba, saves the configuration on
 * success, then runs the view model's BtSave, while Cancel goes straight to BtCancel.
 * SlownikKORPPTDef loads an XML dictionary once and copies its texts into slownik_korp_pt rows for
 * a given sphere letter.
 */
using DalbeBex.MVVM;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CSharpClasses.Common;
using BridaZa.DataGov.PlanTerapii.Structure;
using BridaZa.DataGov.PlanTerapii.BadanieContent;
using BridaZa.MainContentGov.Ustawienia.BarMenu;

namespace BridaZa.MainContentGov.Ustawienia.UstPlanTerapii
{
    /// <summary>
    /// Logika interakcji dla klasy PlanyTerapiiProbaWinContent.xaml
    /// </summary>
    public partial class PlanyTerapiiProbaWinContent : UserControl, IDockWindowContentSetting, BridaZa.MainContentGov.Badania.IBadanieContent
    {
        private MainWindow _mainWindow;
        private UstawieniaDockWindow _mainContent;
        private DockWindow _parentDockWindow;
        private BarMenu.BarMenu _barMenu;

        /// <summary>
        /// Set from outside; Save dereferences PlanTerapii, so it must be assigned before the
        /// button is used.
        /// </summary>
        public PlanTerapii PlanTerapii { get; set; }
        public PlanTerapiiProba DataContextEdit { get; internal set; }
        public PlanyTerapiiProbaWinContent(MainWindow mainWindow, UstawieniaDockWindow mainContent)
        {
            InitializeComponent();
            this.DataContextChanged += PlanyTerapiiProbaWinContent_DataContextChanged;
            _mainWindow = mainWindow;
            _mainContent = mainContent;
            _barMenu = new BarMenu.BarMenu();
        }
        bool IDockWindowContentSetting.CanChange
        {
            get { return true; }
        }
        void IDockWindowContentSetting.BeforeChangeContent()
        {
            // Before the dock window switches content, an open type-list view is told to reset its
            // session.
            var listaTypow = _mainContent.FindContent(typeof(PlanyTerapiiListaTypow)) as
                PlanyTerapiiListaTypow;
            if (listaTypow != null)
            {
                listaTypow.ResetSession();
            }
        }

        private void PlanyTerapiiProbaWinContent_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext leaves the menu as it was, so the buttons from the last
            // VmZarzadzaj remain.
            if (!(e.NewValue is VmZarzadzaj)) return;
            var newValue = (VmZarzadzaj)e.NewValue;

            // Clearing first keeps the menu at exactly two buttons across repeated DataContext
            // changes.
            _barMenu.Clear();
            _barMenu.AddButton(BarMenuButton.Save, UpdateExecuteCommand, TextAlignment.Center);
            _barMenu.AddButton(BarMenuButton.Cancel,newValue.BtCancel, TextAlignment.Center);
        }

        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            _parentDockWindow = parentOfContent;
            return this;
        }

        public void CloseContent()
        {
        }

        public FrameworkElement GetDockWindowMenu()
        {
            return null;
        }

        public FrameworkElement GetDockWindowBottomMenu()
        {
            return _barMenu;
        }
        

        public IDockWindowContent OwnerDockWindow
        { get { return null; } }


        private ICommand UpdateExecuteCommand
        {
            // A new RelayCommand is built on every read, and its CanExecute always returns true.
            get { return new RelayCommand(btUpdateAndSaveExecute, canBtUpdateAndSaveExecute); }
        }

        private bool canBtUpdateAndSaveExecute()
        {
            return true;
        }

        private void btUpdateAndSaveExecute()
        {
            using (new WaitCursor())
            {
                var vm = this.DataContext as VmZarzadzaj;
                if (vm == null) return;

                // The configuration is saved only when UpdateProba returns true, but vm.BtSave
                // runs in both cases.
                if (PlanTerapii.UpdateProba(vm.Proba, DataContextEdit))
                    PlanTerapii.SaveDataInformationToConfig();
                vm.BtSave.Execute(this);
            }
        }

        public FrameworkElement GetViewControl()
        {
            return this;
        }

        public StyleResources StyleDefinition
        {
            get
            {
                return null;
            }
        }
    }
    class SlownikKORPPTDef
    {
        private System.Xml.Linq.XElement _rootSlownik;

        public SlownikKORPPTDef()
        {
            LoadData();
        }

        private void LoadData()
        {
            // The XML comes from an application resource, not from a file on disk, and it is read
            // once per instance.
            var document = System.Xml.Linq.XDocument.Load(Application.GetResourceStream(
                new Uri("/Resources/Ustawienia/slownik_korp_pt_def.xml", UriKind.Relative)).Stream);
            _rootSlownik = document.Root;

        }
        /// <summary>
        /// Metoda regenerująca wiersz
        /// </summary>
        public void RegenerateDBRow(bridazaDataSet.slownik_korp_ptRow row,char sfera, bool overrideAll = false)
        {
            // The sphere letter picks the child element, so 'G' reads SferaG. A missing element or
            // attribute yields null, and the .Value access then throws NullReferenceException.
            var sferaXel = _rootSlownik.Element(@"Sfera" + sfera);
            //cel ogoólny
            if (overrideAll || row.IsUST3_CelOgolnyNull())
                row.UST3_CelOgolny = sferaXel.Attribute("UST3_CelOgolny").Value;

            //pozycja wieku
            if (overrideAll  || row.IsUST5A_TekstDefPozWiekuNull())
                row.UST5A_TekstDefPozWieku = sferaXel.Attribute("UST5A_TekstDefPozWieku").Value;

            //pozycja docelowa pozytywna
            if (overrideAll || row.IsUST6A_TekstPDPozytywnyNull())
                row.UST6A_TekstPDPozytywny = sferaXel.Attribute("UST6A_TekstPDPozytywny").Value;

            //pozycja docelowa negatywna
            if (overrideAll || row.IsUST6B_TekstPDNegatywnyNull())
                row.UST6B_TekstPDNegatywny = sferaXel.Attribute("UST6B_TekstPDNegatywny").Value;

            //dane szczegółowe
            for (int i = 1; i <= 4; i++)
            {
                // For sphere 'G', group levels 1 and 2 are skipped, which leaves 12 CelSzcz cells
                // instead of 24.
                if(sfera == 'G' && i <= 2)continue;
                var poziomDef = BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe.PoziomWiekowyGrupowy.ConvertIntToString(i);
                var poziomDefXel = sferaXel.Element(poziomDef);

                for (int j = 1; j <= 6; j++)
                {
                    var odpDef = poziomDefXel.Element("CelSzcz" + j);
                    // Column names are the level string plus the XML child name and index, so the
                    // XML and the DataTable columns must match. Without overrideAll, only DBNull
                    // cells are written.
                    if (overrideAll || row[poziomDef + "CelSzcz" + j] is DBNull)
                        row[poziomDef + "CelSzcz" + j] = odpDef.Attribute("text").Value;
                }
            }
            for(int i = 1; i <= 13; i++)
            {
                // For 'G', KORP levels 1 to 7 are skipped. Each remaining level fills UST5B and
                // OdpPN1 to OdpPN6, so a run writes at most 4+24+91=119 cells, or 4+12+42=58 for
                // 'G'.
                if (sfera == 'G' && i <= 7) continue;
                var poziomDef = BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe.PoziomWiekowyKORP.ConvertIntToString(i);
                var poziomDefXel = sferaXel.Element(poziomDef);

                if (overrideAll || row[poziomDef + "UST5B"] is DBNull)
                    row[poziomDef + "UST5B"] = poziomDefXel.Attribute("UST5B").Value;
                for (int j = 1; j <= 6; j++)
                {
                    var odpDef = poziomDefXel.Element("OdpPN" + j);
                    if (overrideAll || row[poziomDef + "OdpPN" + j] is DBNull)
                        row[poziomDef + "OdpPN" + j] = odpDef.Attribute("text").Value;
                }
            }
        }
    }
}
