/*
 * Code-behind that hands out four named layout blocks (the first part, the second part, and the
 * history top and bottom) for other code to arrange, optionally drawing a line below the second
 * part.
 */
using DalbeBex.Common;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    /// <summary>
    /// Interaction logic for LicensesOverviewView.xaml
    /// </summary>
    public partial class LicensesOverviewView : UserControl
    {
        public LicensesOverviewView()
        {
            InitializeComponent();
        }

        public FrameworkElement GetFirstPart()
        {
            return block1;
        }

        public FrameworkElement GetSecondPart(bool showBottomLine)
        {
            // Only the bottom border width changes, to 2 when showBottomLine is true and 0
            // otherwise, while the left, top and right widths are copied unchanged; the setting
            // stays on the element until the next call.
            uwagiBottomLine.BorderThickness = new Thickness(uwagiBottomLine.BorderThickness.Left, uwagiBottomLine.BorderThickness.Top, uwagiBottomLine.BorderThickness.Right, showBottomLine ? 2 : 0);

            return block2;
        }

        public FrameworkElement GetHistoryTopPart()
        {
            return blockHistoryTop;
        }

        public FrameworkElement GetHistoryBottomPart()
        {
            return blockHistoryBottom;
        }
    }
}
