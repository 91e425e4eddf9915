/*
 * Code-behind that only loads its XAML; KSekcja_ProgressTherapy places it in rotated text cells.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaP
{
    public partial class Card_Element_Corner : UserControl
    {


        public Card_Element_Corner()
        {
            InitializeComponent();
        }

    }



}
