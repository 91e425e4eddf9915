using DalbeBex.Controls;
using BridaZa.ValleLor.General.Sekcje.Study.KartaP;
using BridaZa.ValleLor.General.Study.TherapyProgramAC.ProgressTherapy;
using BridaZa.ValleLor.TherapyProgram.Fizotherapy.Z12;
using BridaZa.ValleLor.TherapyProgram.Fizotherapy.Z12.View;
using BridaZa.ValleLor.TherapyProgram.KartaTerapiiPostep;
using BridaZa.ValleLor.TherapyProgram.KartaTerapiiPostep.View;
using BridaZa.ValleLor.TherapyProgram.Refeedingowanie;
using BridaZa.ValleLor.TherapyProgram.Refeedingowanie.Cards.Report;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.ValleLor.General.Study.TherapyProgramAC.KSekcje
{
    public partial class KSekcja_TherapyLevels : UserControl
    {

        /// <summary>
        /// The code-behind only loads the markup. The therapy levels layout and any bindings come
        /// from the XAML.
        /// </summary>
        public KSekcja_TherapyLevels()
        {
            InitializeComponent();
        }



    }
}
