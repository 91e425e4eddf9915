/*
 * Code-behind for a user control whose content comes entirely from its XAML. The constructor only
 * runs InitializeComponent, and the class adds no properties, events or methods of its own.
 */
using DalbeBex.Controls;
using BridaZa.DataGov.General.Sekcje.Study.KartaP;
using BridaZa.DataGov.General.Study.TherapyProgramAC.ProgressTherapy;
using BridaZa.DataGov.TherapyProgram.Fizotherapy.Z12;
using BridaZa.DataGov.TherapyProgram.Fizotherapy.Z12.View;
using BridaZa.DataGov.TherapyProgram.KartaTerapiiPostep;
using BridaZa.DataGov.TherapyProgram.KartaTerapiiPostep.View;
using BridaZa.DataGov.TherapyProgram.Refeedingowanie;
using BridaZa.DataGov.TherapyProgram.Refeedingowanie.Cards.Report;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.Study.TherapyProgramAC.KSekcje
{
    public partial class KSekcja_TherapyLevels : UserControl
    {

        public KSekcja_TherapyLevels()
        {
            InitializeComponent();
        }



    }
}
