using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DalbeBex.Content.Documents;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template
{
    /// <summary>
    /// One area of the KOZE-OW card: its title, the question and the mark ("+" when the area is
    /// normal, "-" when it needs the detailed assessment), kept in the row's column of the area.
    /// </summary>
    public class KSekcja_KOZEOW_sfera : UserControl, IControlKSekcja
    {
        private readonly TextBlock _title = new TextBlock { FontWeight = FontWeights.Bold };
        private readonly TextBlock _question = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private readonly ComboBox _mark = new ComboBox { Width = 50, ItemsSource = new[] { "", "+", "-" }, VerticalAlignment = VerticalAlignment.Top };

        public KSekcja_KOZEOW_sfera()
        {
            var grid = new Grid { Margin = new Thickness(0, 2, 0, 2) };
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var text = new StackPanel();
            text.Children.Add(_title);
            text.Children.Add(_question);
            grid.Children.Add(text);
            Grid.SetColumn(_mark, 1);
            grid.Children.Add(_mark);
            Content = new Border { BorderBrush = System.Windows.Media.Brushes.Black, BorderThickness = new Thickness(1), Padding = new Thickness(3), Child = grid };
        }

        public string Title { get => _title.Text; set => _title.Text = value; }

        public void SetQuestion(string question) => _question.Text = question;

        /// <summary>
        /// Binds the mark to the row's column of the area.
        /// </summary>
        public void ContentData(DataRowView row, string column)
        {
            _mark.SetBinding(Selector.SelectedItemProperty, new Binding(column) { Source = row, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }

        public KSekcja KSekcja => new KSekcja(this, true);
    }
}
