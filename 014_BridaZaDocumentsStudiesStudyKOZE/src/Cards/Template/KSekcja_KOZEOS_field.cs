using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DalbeBex.Content.Documents;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template
{
    /// <summary>
    /// One item of a KOZE-OS card: its description, the mark ("+" or "O" when the behaviour is
    /// not normal, "-" when it is) in the row's column of the item, and a remark in {id}_comments.
    /// </summary>
    public class KSekcja_KOZEOS_field : UserControl, IControlKSekcja
    {
        private readonly TextBlock _title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private readonly ComboBox _mark = new ComboBox { Width = 50, ItemsSource = new[] { "", "+", "O", "-" }, VerticalAlignment = VerticalAlignment.Top };
        private readonly TextBox _comment = new TextBox { TextWrapping = TextWrapping.Wrap, AcceptsReturn = true };

        public KSekcja_KOZEOS_field()
        {
            var grid = new Grid { Margin = new Thickness(0, 2, 0, 2) };
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(_title);
            Grid.SetColumn(_mark, 1);
            grid.Children.Add(_mark);
            Grid.SetRow(_comment, 1);
            Grid.SetColumnSpan(_comment, 2);
            grid.Children.Add(_comment);
            Content = new Border { BorderBrush = System.Windows.Media.Brushes.Black, BorderThickness = new Thickness(1), Padding = new Thickness(3), Child = grid };
        }

        public string Title { get => _title.Text; set => _title.Text = value; }
        public string Id { get; set; }

        /// <summary>
        /// Binds the mark to the row's column of the item and the remark to {column}_comments.
        /// </summary>
        public void ContentData(DataRowView row, string column)
        {
            _mark.SetBinding(Selector.SelectedItemProperty, new Binding(column) { Source = row, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            _comment.SetBinding(TextBox.TextProperty, new Binding(column + "_comments") { Source = row, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }

        public KSekcja KSekcja => new KSekcja(this, true);
    }
}
