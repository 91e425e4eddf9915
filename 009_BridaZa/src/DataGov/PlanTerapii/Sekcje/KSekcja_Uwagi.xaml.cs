/*
 * Code-behind for a plan remarks section control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.PlanTerapii.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_Uwagi.xaml
    /// </summary>
    public partial class KSekcja_Uwagi : UserControl
    {
        public KSekcja_Uwagi()
        {
            InitializeComponent();
        }
    }
}
