/*
 * Code-behind for a control that shows an order send failure and only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    /// <summary>
    /// Interaction logic for OrderSendErrorView.xaml
    /// </summary>
    public partial class OrderSendErrorView : UserControl
    {
        public OrderSendErrorView()
        {
            InitializeComponent();
        }
    }
}
