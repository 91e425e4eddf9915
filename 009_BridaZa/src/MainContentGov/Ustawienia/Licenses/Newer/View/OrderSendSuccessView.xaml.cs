/*
 * Code-behind for a control that shows a successful order send and only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    /// <summary>
    /// Interaction logic for OrderSendSuccessView.xaml
    /// </summary>
    public partial class OrderSendSuccessView : UserControl
    {
        public OrderSendSuccessView()
        {
            InitializeComponent();
        }
    }
}
