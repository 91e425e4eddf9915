using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaP
{
    /// <summary>
    /// Logika interakcji dla klasy KSekcja_KartaP_Age.xaml
    /// </summary>
    public partial class KSekcja_KartaP_Age : UserControl
    {

        /// <summary>
        /// Only loads the markup for the age section.
        /// </summary>
        public KSekcja_KartaP_Age()
        {
            InitializeComponent();
        }

    }
}
