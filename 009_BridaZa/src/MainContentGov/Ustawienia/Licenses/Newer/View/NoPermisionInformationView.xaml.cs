/*
 * Code-behind for a control that only loads its XAML, plus a nested empty type implementing
 * IContentView so it can be used wherever that interface is expected.
 */
using DalbeBex.Content.DockWindows.Interface;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    public partial class NoPermisionInformationView : UserControl
    {
        public class NoPermisionInformationVM : IContentView
        {
            public NoPermisionInformationVM()
            {
            }
        }

        public NoPermisionInformationView()
        {
            InitializeComponent();
        }
    }
}
