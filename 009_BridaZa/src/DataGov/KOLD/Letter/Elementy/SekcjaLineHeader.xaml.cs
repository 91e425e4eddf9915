/*
 * Code-behind for a XAML-defined WPF user control; the constructor only loads its markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KOLD.Letter.Elementy
{
    /// <summary>
    /// Interaction logic for SekcjaLineHeader.xaml
    /// </summary>
    public partial class SekcjaLineHeader : UserControl
    {

        public SekcjaLineHeader()
        {
            InitializeComponent();
        }
    }
}
