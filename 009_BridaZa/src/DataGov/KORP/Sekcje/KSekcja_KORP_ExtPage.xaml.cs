/*
 * A WPF page control whose layout comes wholly from markup; its constructor only calls
 * InitializeComponent and adds no further behaviour.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;
using CSharpClasses;
using CSharpClasses.Controls;
using System.Windows;
using CSharpClasses.Controls.KataGrid;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KORP_ExtPage.xaml
    /// </summary>
    public partial class KSekcja_KORP_ExtPage : UserControl
    {
        public KSekcja_KORP_ExtPage()
        {
            InitializeComponent();
        }
    }
}
