/*
 * Shows one PRE level as a line: the age name on the left, the mark box on the right and the
 * attempt's description filling the space between. Each new data context first clears the box's
 * old bindings. It then binds the box's text two-way to the row column of the attempt's age, and
 * its read-only state to the field's IsReadOnly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using BridaZa.DataGov.General.Sekcje.Study.KartaD;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaPreXX
{
    /// <summary>
    /// One level of a PRE sphere on the PRE card: the age level, the attempt asked at it and its mark
    /// (the row's column of that age). Its data context is a DataContextForCardDTestField.
    /// </summary>
    public class Card_PreXX_LevelField : UserControl
    {
        /// <summary>
        /// The frame of the line; the last line of a sphere closes it at the bottom.
        /// </summary>
        public readonly Border cap_elem13;

        private readonly TextBlock age = new TextBlock { Width = 120, Margin = new Thickness(4, 2, 4, 2) };
        private readonly TextBlock description = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4, 2, 4, 2) };
        private readonly TextBox result = new TextBox { Width = 40, HorizontalContentAlignment = HorizontalAlignment.Center, Margin = new Thickness(4, 2, 4, 2) };

        public Card_PreXX_LevelField()
        {
            // A DockPanel gives its last child the space that is left, so the description must be
            // added after the age and the result.
            var line = new DockPanel();
            DockPanel.SetDock(age, Dock.Left);
            DockPanel.SetDock(result, Dock.Right);
            line.Children.Add(age);
            line.Children.Add(result);
            line.Children.Add(description);
            // Only the top and sides are drawn, so the next line's top edge makes the rule between
            // two levels.
            cap_elem13 = new Border { BorderBrush = Brushes.Black, BorderThickness = new Thickness(1, 1, 1, 0), Child = line };
            Content = cap_elem13;
            DataContextChanged += (s, e) => Bind(e.NewValue as DataContextForCardDTestField);
        }

        public static readonly DependencyProperty BadanieACProperty = DependencyProperty.Register("BadanieAC", typeof(General.Study.BadanieAC), typeof(Card_PreXX_LevelField), new PropertyMetadata(null));
        public General.Study.BadanieAC BadanieAC { get => (General.Study.BadanieAC)GetValue(BadanieACProperty); set => SetValue(BadanieACProperty, value); }

        private void Bind(DataContextForCardDTestField field)
        {
            // Clearing first keeps the box from still writing into the previous row when the new
            // context has no column or no row.
            BindingOperations.ClearBinding(result, TextBox.TextProperty);
            BindingOperations.ClearBinding(result, TextBoxBase.IsReadOnlyProperty);
            var level = field?.Test?.FindParent<Level>();
            age.Text = level?.GetAge()?.AgeName;
            description.Text = field?.Test?.Description;
            string column = field == null ? null : CardFieldsForCardD.ResultColumn(field);
            // With no result column or no row view the box stays unbound.
            if (column != null && field.DataRowView != null)
                result.SetBinding(TextBox.TextProperty, new Binding("[" + column + "]") { Source = field.DataRowView, Mode = BindingMode.TwoWay });
            // Bound rather than set once, so UpdateReadOnlyWhenIsPositiveResult reaches the box
            // through PropertyChanged whenever a row's marks change.
            if (field != null)
                result.SetBinding(TextBoxBase.IsReadOnlyProperty, new Binding(nameof(DataContextForCardDTestField.IsReadOnly)) { Source = field });
        }
    }
}
