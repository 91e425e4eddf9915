/*
 * Builds the WPF sections of the KOZE-P summary card and returns them in card order. The
 * constructor binds the title's short code and the examiner's certificate to the inherited
 * DataContext. The two text boxes bind two-way to the wnioski and postepowanie columns of that
 * same context. The caller sets the normal areas as text and passes the detailed assessments to
 * ObszaryNieprawidlowe, which rebuilds the not-normal list. GetListOfSection then wraps these same
 * controls in labelled panels.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BridaZa.Documents.Studies.StudyKOZE.v1.Basic;
using BridaZa.Documents.Views.Cards.Elements;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template
{
    /// <summary>
    /// The sections of the KOZE-P summary: title with the examiner's certificate, the child's data,
    /// the cards it sums up, the areas found normal (KOZE-OW) and not normal (each KOZE-OS with its
    /// topics and remarks), conclusions and further steps (columns wnioski, postepowanie).
    /// </summary>
    public class KSekcja_KOZEP : UserControl
    {
        private readonly TextBlock _obszaryPrawidlowe = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private readonly StackPanel _obszaryNieprawidlowe = new StackPanel();

        public readonly StackPanel title = new StackPanel { Orientation = Orientation.Horizontal };
        public readonly TextBlock tbNrCertKORP = new TextBlock { Margin = new Thickness(20, 0, 0, 0) };
        public readonly TextBlock txtSymboleKart = new TextBlock { TextWrapping = TextWrapping.Wrap };
        public readonly KSekcja_DaneBadanego DanePacjenta = new KSekcja_DaneBadanego();
        /// <summary>
        /// Field is static, so it can run in a field initializer before the constructor.
        /// </summary>
        public readonly TextBox wnioski = Field("wnioski");
        public readonly TextBox postepowanie = Field("postepowanie");

        public KSekcja_KOZEP()
        {
            var code = new TextBlock { FontWeight = FontWeights.Bold };
            code.SetBinding(TextBlock.TextProperty, new Binding(nameof(Documents.General.KartaBadania.TitleShortCode)));
            title.Children.Add(code);
            tbNrCertKORP.SetBinding(TextBlock.TextProperty, new Binding("certyfikat_badajacego"));
            title.Children.Add(tbNrCertKORP);
        }

        /// <summary>
        /// The areas that the initial assessment found normal.
        /// </summary>
        public string ObszaryPrawidlowe
        {
            get => _obszaryPrawidlowe.Text;
            set => _obszaryPrawidlowe.Text = value;
        }

        /// <summary>
        /// Lists each detailed assessment with the topics found not normal and their remarks.
        /// </summary>
        public void ObszaryNieprawidlowe(List<KORP_OS_AnswerDict> lista)
        {
            // Clearing first makes each call replace the list rather than append to the previous
            // one.
            _obszaryNieprawidlowe.Children.Clear();
            foreach (var os in lista)
            {
                // Null entries are skipped, so they add no bold title and no topics.
                if (os == null)
                    continue;
                _obszaryNieprawidlowe.Children.Add(new TextBlock { Text = os.Title, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 4, 0, 0) });
                // Each topic is indented 10 units. ": " and the description follow the topic only
                // when the description is not empty. A topic "A" with description "" shows "A",
                // and with "b" shows "A: b".
                foreach (var element in os.Value)
                    _obszaryNieprawidlowe.Children.Add(new TextBlock
                    {
                        Text = string.IsNullOrEmpty(element.Desctription) ? element.Topic : element.Topic + ": " + element.Desctription,
                        TextWrapping = TextWrapping.Wrap,
                        Margin = new Thickness(10, 0, 0, 0)
                    });
            }
        }

        /// <summary>
        /// The sections in the order they stand on the card.
        /// </summary>
        public List<FrameworkElement> GetListOfSection()
        {
            // Each call makes new label panels around the same content controls, which Labelled
            // first detaches from the panels of any earlier call.
            return new List<FrameworkElement>
            {
                title,
                DanePacjenta,
                Labelled("Karty badania:", txtSymboleKart),
                Labelled("Obszary prawidłowe:", _obszaryPrawidlowe),
                Labelled("Obszary nieprawidłowe:", _obszaryNieprawidlowe),
                Labelled("Wnioski:", wnioski),
                Labelled("Zalecane postępowanie:", postepowanie)
            };
        }

        private static TextBox Field(string column)
        {
            var box = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, MinHeight = 40 };
            // The binding has no Source, so it resolves against the inherited DataContext. With
            // the default TextBox.Text trigger, the column is written when the box loses focus.
            box.SetBinding(TextBox.TextProperty, new Binding(column) { Mode = BindingMode.TwoWay });
            return box;
        }

        private static FrameworkElement Labelled(string label, FrameworkElement content)
        {
            // A WPF element can have only one logical parent. Without this removal, adding content
            // that is already inside a panel from an earlier GetListOfSection would throw.
            if (content.Parent is Panel parent)
                parent.Children.Remove(content);
            var panel = new StackPanel { Margin = new Thickness(0, 6, 0, 0) };
            panel.Children.Add(new TextBlock { Text = label, FontWeight = FontWeights.Bold });
            panel.Children.Add(content);
            return panel;
        }
    }
}
