/*
 * Code-behind for a control that only loads its XAML layout and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    /// <summary>
    /// Interaction logic for NoticesView.xaml
    /// </summary>
    public partial class NoticesView : UserControl
    {
        public NoticesView()
        {
            InitializeComponent();
        }
    }
}
