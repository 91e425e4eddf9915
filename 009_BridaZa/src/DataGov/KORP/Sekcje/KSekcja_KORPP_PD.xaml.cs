/*
 * A WPF section control defined only by markup; its constructor calls InitializeComponent and adds
 * no behaviour.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KORP_PD.xaml
    /// </summary>
    public partial class KSekcja_KORP_PD : UserControl
    {
        public KSekcja_KORP_PD()
        {
            InitializeComponent();
        }
    }
}
