using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BridaZa.Documents.Studies.General.Controls;
using BridaZa.Documents.Views.Cards.Elements;

namespace BridaZa.Documents.Studies.StudyKOZE.Cards.Template
{
    /// <summary>
    /// The sections of the KOZE-P summary: title with the examiner's certificate, the child's data,
    /// the cards it sums up, then the course of the study, the normal areas, the normal behaviours in
    /// areas with irregularities, the irregular behaviours, conclusions and recommendations (the
    /// texts of the summary's description: swr, spr, sorlf, sorsf, wn1, wn2).
    /// </summary>
    public class KSekcja_KOZEP : UserControl
    {
        public readonly StackPanel title = new StackPanel { Orientation = Orientation.Horizontal };
        public readonly TextBlock tbNrCertKORP = new TextBlock { Margin = new Thickness(20, 0, 0, 0) };
        public readonly TextBlock txtSymboleKart = new TextBlock { TextWrapping = TextWrapping.Wrap };
        public readonly KSekcja_DaneBadanego DanePacjenta = new KSekcja_DaneBadanego();
        public readonly Card_PD_DescriptionBody swr = new Card_PD_DescriptionBody { Field = "swr" };
        public readonly Card_PD_DescriptionBody spr = new Card_PD_DescriptionBody { Field = "spr" };
        public readonly Card_PD_DescriptionBody sorlf = new Card_PD_DescriptionBody { Field = "sorlf" };
        public readonly Card_PD_DescriptionBody sorsf = new Card_PD_DescriptionBody { Field = "sorsf" };
        public readonly Card_PD_DescriptionBody wn1 = new Card_PD_DescriptionBody { Field = "wn1" };
        public readonly Card_PD_DescriptionBody wn2 = new Card_PD_DescriptionBody { Field = "wn2" };

        public KSekcja_KOZEP()
        {
            var code = new TextBlock { FontWeight = FontWeights.Bold };
            code.SetBinding(TextBlock.TextProperty, new Binding(nameof(Documents.General.KartaBadania.TitleShortCode)));
            title.Children.Add(code);
            tbNrCertKORP.SetBinding(TextBlock.TextProperty, new Binding("certyfikat_badajacego"));
            title.Children.Add(tbNrCertKORP);
        }

        /// <summary>
        /// The sections in the order they stand on the card.
        /// </summary>
        public List<FrameworkElement> GetListOfSection()
        {
            return new List<FrameworkElement>
            {
                title,
                DanePacjenta,
                txtSymboleKart,
                new Card_PD_DescriptionHeader { Title = "Przebieg badania" }, swr,
                new Card_PD_DescriptionHeader { Title = "Obszary, w których dziecko funkcjonuje prawidłowo" }, spr,
                new Card_PD_DescriptionHeader { Title = "Prawidłowe zachowania w obszarach z nieprawidłowościami" }, sorlf,
                new Card_PD_DescriptionHeader { Title = "Nieprawidłowe zachowania" }, sorsf,
                new Card_PD_DescriptionHeader { Title = "Wnioski" }, wn1,
                new Card_PD_DescriptionHeader { Title = "Zalecenia" }, wn2
            };
        }
    }
}
