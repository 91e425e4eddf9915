using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.Documents.General;

namespace BridaZa.DataGov.General.Sekcje.DocumentId
{
    /// <summary>
    /// The identification of a profile card: the study's number and the cards of the study the
    /// profile is made of. Its data context is the card.
    /// </summary>
    public class CardDocumentIdFullWithCardsId : UserControl
    {
        private readonly TextBlock number = new TextBlock { Margin = new Thickness(4, 2, 4, 2) };
        private readonly TextBlock cards = new TextBlock { Margin = new Thickness(4, 2, 4, 2), TextWrapping = TextWrapping.Wrap };

        public CardDocumentIdFullWithCardsId()
        {
            var panel = new StackPanel();
            panel.Children.Add(number);
            panel.Children.Add(cards);
            Content = new Border { BorderBrush = System.Windows.Media.Brushes.Black, BorderThickness = new Thickness(1), Child = panel };
            DataContextChanged += (s, e) => Fill(e.NewValue as KartaBadania);
        }

        private void Fill(KartaBadania karta)
        {
            number.Text = karta?.DocumentFullId;
            cards.Text = karta?.Badanie is IStudyAnalysis analysis ? analysis.AnalysisCardNamesStr : null;
        }

        public KSekcja GetKSekcja() => new KSekcja(this, false);
    }
}
