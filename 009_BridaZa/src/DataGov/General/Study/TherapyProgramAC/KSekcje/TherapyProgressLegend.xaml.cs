/*
 * Code-behind for a legend control that does nothing beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.Study.TherapyProgramAC.KSekcje
{
    public partial class TherapyProgressLegend : UserControl
    {
        public TherapyProgressLegend()
        {
            InitializeComponent();
        }
    }
}
