/*
 * Code-behind with no logic of its own; the content is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaP
{
    public partial class KSekcja_KartaP_Attempt : UserControl
    {

        public KSekcja_KartaP_Attempt()
        {
            InitializeComponent();
        }

    }
}
