using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using CSharpClasses;
using CSharpClasses.ChartAPI;
using CSharpClasses.ChartAPI.GoogleChart;
using CSharpClasses.ChartAPI.GoogleChart.DataCommonElements;
using CSharpClasses.ChartAPI.GoogleChart.StandardChart;
using CSharpClasses.Controls;
using CSharpClasses.Data;
using DataGov.General.KORP.KORP_M;
using KataForest;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.MainContentGov.Badania;
using badanieDataSet = CSharpClasses.DBConnector.badanieDataSet;
using BridaZa.Reference;
using BridaZa.DataGov.KORP.Ogolne;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KORPO.xaml
    /// </summary>
    public partial class KSekcja_KORPO : UserControl
    {
        /// <summary>
        /// Observation page of the form; it has no code-behind logic, so everything it shows comes
        /// from its XAML and whatever data context the owner assigns.
        /// </summary>
        public KSekcja_KORPO()
        {
            // Must run first, since it creates the named elements declared in XAML.
            InitializeComponent();
        }
    }
}
