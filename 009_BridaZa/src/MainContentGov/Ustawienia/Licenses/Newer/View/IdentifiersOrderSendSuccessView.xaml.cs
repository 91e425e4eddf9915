/*
 * Code-behind for a user control whose content and behaviour come entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    public partial class IdentifiersOrderSendSuccessView : UserControl
    {
        public IdentifiersOrderSendSuccessView()
        {
            InitializeComponent();
        }
    }
}
