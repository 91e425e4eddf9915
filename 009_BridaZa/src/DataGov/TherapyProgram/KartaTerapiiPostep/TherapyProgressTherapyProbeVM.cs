using System.Windows.Input;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using Prism.Mvvm;

namespace BridaZa.DataGov.TherapyProgram.KartaTerapiiPostep
{
    /// <summary>
    /// A cell of the progress card: one therapy card's attempt, and the command that shows the card.
    /// </summary>
    public class TherapyProgressTherapyProbeVM : BindableBase, ITherapyProgressCell
    {
        private TherapyProgramProba _proba;
        private string _text;

        public TherapyProgramProba Proba { get => _proba; set => SetProperty(ref _proba, value); }

        public TherapyCardBase Card { get; set; }

        public string Text { get => _text; set => SetProperty(ref _text, value); }

        public ICommand ShowTherapyCommand { get; set; }

        public int Column { get; set; }
        public int ColumnSpan { get; set; } = 1;
        public int ColumnStar { get; set; } = 1;
        public int Row { get; set; }
        public string GroupName { get; set; }
    }
}
