/*
 * Code-behind with no logic beyond loading the control's XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaP
{
    public partial class KSekcja_KartaP_Header : UserControl
    {
        public KSekcja_KartaP_Header()
        {
            InitializeComponent();
        }

    }



}
