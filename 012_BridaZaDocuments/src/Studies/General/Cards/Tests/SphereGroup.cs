using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DalbeBex.Content.Documents;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.Documents.Studies.General.Cards.Tests
{
    /// <summary>
    /// The lines of one sphere's level on a card A or C: the sphere's title (with the age level on a
    /// card C), a line per attempt with its mark in the card's row (column A{id}_result), the
    /// sphere's own header and footer controls, and the level's score. An attempt with a remark
    /// (its Attention) is starred and the card gets the footnote.
    /// </summary>
    public class SphereGroup
    {
        private readonly Level level;
        private readonly DataRowView levelView;
        private readonly Control header;
        private readonly Control footer;
        private readonly GridLength heightLine;

        public SphereGroup(Level level, DataRowView levelView, Control header, Control footer, GridLength heightLine)
        {
            this.level = level;
            this.levelView = levelView;
            this.header = header;
            this.footer = footer;
            this.heightLine = heightLine;
        }

        /// <summary>
        /// Shows the age level beside the sphere's title (a card C holds several levels).
        /// </summary>
        public Visibility ShowAge { get; set; } = Visibility.Collapsed;

        public bool HasStars { get; private set; }

        /// <summary>
        /// The sections of the level; with a first-line count of 1 the title and the first attempt
        /// stay together on one page.
        /// </summary>
        public List<KSekcja> GetListOfSekcje(int connectFirstLines = 0)
        {
            var sekcje = new List<KSekcja>();
            var sphere = level.FindParent<Sphere>();
            var title = new DockPanel { Margin = new Thickness(0, 6, 0, 0) };
            var age = new TextBlock { Text = level.GetAge()?.AgeName, Visibility = ShowAge, Margin = new Thickness(4, 2, 4, 2) };
            DockPanel.SetDock(age, Dock.Right);
            title.Children.Add(age);
            title.Children.Add(new TextBlock { Text = sphere?.FullTitle, FontWeight = FontWeights.Bold, Margin = new Thickness(4, 2, 4, 2) });
            sekcje.Add(new KSekcja(title, false) { OptionsConnectNext = connectFirstLines > 0 });
            if (header != null)
                sekcje.Add(new KSekcja(header, false));

            foreach (var test in level.Tests.OrderBy(x => x.Id))
            {
                var line = new DockPanel();
                if (heightLine.IsAbsolute)
                    line.Height = heightLine.Value;
                var result = new TextBox { Width = 40, HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center };
                string column = $"A{test.Id}_result";
                if (levelView != null && levelView.Row.Table.Columns.Contains(column))
                    result.SetBinding(TextBox.TextProperty, new Binding("[" + column + "]") { Source = levelView, Mode = BindingMode.TwoWay });
                DockPanel.SetDock(result, Dock.Right);
                line.Children.Add(result);
                bool star = !string.IsNullOrWhiteSpace(test.Attention);
                HasStars |= star;
                line.Children.Add(new TextBlock { Text = test.Description + (star ? " *" : ""), TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4, 2, 4, 2) });
                sekcje.Add(new KSekcja(new Border { BorderBrush = Brushes.Black, BorderThickness = new Thickness(1, 1, 1, 0), Child = line }, false));
            }

            var score = new TextBlock { Margin = new Thickness(4, 2, 4, 2), HorizontalAlignment = HorizontalAlignment.Right };
            score.SetBinding(TextBlock.TextProperty, new Binding(nameof(Level.ScoreClassification)) { Source = level });
            sekcje.Add(new KSekcja(new Border { BorderBrush = Brushes.Black, BorderThickness = new Thickness(1), Child = score }, false));
            if (footer != null)
                sekcje.Add(new KSekcja(footer, false));
            return sekcje;
        }
    }
}
