/*
 * Code-behind for a control that only loads its XAML layout and adds no behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    public partial class LoadingPriceListView : UserControl
    {
        public LoadingPriceListView()
        {
            InitializeComponent();
        }
    }
}
