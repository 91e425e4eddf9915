/*
 * A WPF user control whose content is declared entirely in markup; the constructor only calls
 * InitializeComponent, which builds that element tree, and no other behaviour is added.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using CSharpClasses;
using CSharpClasses.Controls;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.MainContentGov.Badania;
using BridaZa.DataGov.KORP.Ogolne;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KORPO.xaml
    /// </summary>
    public partial class KSekcja_KORPO : UserControl
    {
        public KSekcja_KORPO()
        {
            InitializeComponent();
        }
    }
}
