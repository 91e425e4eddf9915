/*
 * Shows the examined child's name, birth date, study date and age as a bordered two-column grid of
 * labels and values built in code. Every value is a binding resolved against the DataContext. Only
 * the Badanie setter assigns that DataContext, so the values stay empty until a study is given.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BridaZa.Documents.General;

namespace BridaZa.Documents.Views.Cards.Elements
{
    /// <summary>
    /// Data of the examined child on a summary card: name, birth date, study date and age.
    /// </summary>
    public class KSekcja_DaneBadanego : UserControl
    {
        private BadanieViewModel _badanie;

        public KSekcja_DaneBadanego()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // Joins the first name and surname of the current study row with a space.
            AddRow(grid, "Imię i nazwisko:", new MultiBinding { StringFormat = "{0} {1}", Bindings = { new Binding("CurrentBadanieRow.imie"), new Binding("CurrentBadanieRow.nazwisko") } });
            AddRow(grid, "Data urodzenia:", new Binding("WiekMetryka.BirdDate") { StringFormat = "d" });
            AddRow(grid, "Data badania:", new Binding("WiekMetryka.StudyDate") { StringFormat = "d" });
            AddRow(grid, "Wiek:", new Binding("WiekMetryka.WiekMetrykalnyStr"));
            Content = new Border { BorderBrush = System.Windows.Media.Brushes.Black, BorderThickness = new Thickness(1), Padding = new Thickness(3), Child = grid };
        }

        /// <summary>
        /// The study whose child is shown.
        /// </summary>
        public BadanieViewModel Badanie
        {
            get => _badanie;
            // The view model itself becomes the DataContext, so the paths CurrentBadanieRow and
            // WiekMetryka resolve on it.
            set { _badanie = value; DataContext = value; }
        }

        private static void AddRow(Grid grid, string label, BindingBase value)
        {
            // The index is read before the row is added, so each call lands below the previous
            // one; the third call places its pair in row 2.
            int row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var name = new TextBlock { Text = label, Margin = new Thickness(0, 0, 5, 0) };
            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, value);
            Grid.SetRow(name, row);
            Grid.SetRow(text, row);
            Grid.SetColumn(text, 1);
            grid.Children.Add(name);
            grid.Children.Add(text);
        }
    }
}
