using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridaZa.Documents.Studies.General.Cards.Tests.Elements
{
    /// <summary>
    /// The line under a sphere's attempts for its additional attempt: the mark and what the child
    /// did (bound to Result and Notes of its data context).
    /// </summary>
    public class KSekcja_TestElementDescription : UserControl
    {
        public KSekcja_TestElementDescription()
        {
            var grid = new Grid { Margin = new Thickness(0, 2, 0, 2) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The third column is star-sized and takes the remaining width, so the notes box
            // stretches and wraps there.
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            var label = new TextBlock { Text = "Próba dodatkowa:", Margin = new Thickness(0, 0, 5, 0), VerticalAlignment = VerticalAlignment.Center };
            // The empty first item lets the mark be cleared; Result only ever receives "", "+" or
            // "-" from here.
            var mark = new ComboBox { Width = 50, ItemsSource = new[] { "", "+", "-" } };
            // Two-way, so picking a mark writes Result back to the data context.
            mark.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("Result") { Mode = BindingMode.TwoWay });
            var notes = new TextBox { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5, 0, 0, 0) };
            notes.SetBinding(TextBox.TextProperty, new Binding("Notes") { Mode = BindingMode.TwoWay });
            // The label stays in column 0, the default.
            Grid.SetColumn(mark, 1);
            Grid.SetColumn(notes, 2);
            grid.Children.Add(label);
            grid.Children.Add(mark);
            grid.Children.Add(notes);
            Content = grid;
        }
    }
}
