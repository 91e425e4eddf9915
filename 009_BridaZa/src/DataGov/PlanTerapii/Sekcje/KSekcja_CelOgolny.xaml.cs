/*
 * Code-behind for a plan section control that only loads its XAML layout and has no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.PlanTerapii.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_CelOgolny.xaml
    /// </summary>
    public partial class KSekcja_CelOgolny : UserControl
    {
        public KSekcja_CelOgolny()
        {
            InitializeComponent();
        }
    }
}
