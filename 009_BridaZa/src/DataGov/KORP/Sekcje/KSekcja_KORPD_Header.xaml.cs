/*
 * Code-behind for a header section user control; its constructor just loads the layout declared in
 * the XAML markup.
 */
using System.Windows.Controls;
using CSharpClasses;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KORPD_Header.xaml
    /// </summary>
    public partial class KSekcja_KORPD_Header : UserControl
    {
        public KSekcja_KORPD_Header()
        {
            InitializeComponent();
        }
    }
}
