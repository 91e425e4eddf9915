/*
 * Builds the on-screen section for one line of a card D from its field kind and data, wrapping the
 * element in a KSekcja. An attempt line pairs its description with a narrow text box bound two-way
 * to the row column that ResultColumn picks for the attempt's age level. The box's read-only state
 * follows the field's IsReadOnly. The group remarks box is bound to P_comments.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DalbeBex.Content.Documents;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.General.Sekcje.Study.KartaD
{
    /// <summary>
    /// The lines of a card D: a sphere's header, the line between groups, an attempt with its marks
    /// by age level (columns P1, P2, …) and the group's remarks.
    /// </summary>
    public class CardFieldsForCardD
    {
        public KSekcja GetKSekcja(CardFieldType type, object data)
        {
            // Any field type not handled below leaves element null, so the method returns null
            // instead of a section.
            FrameworkElement element = null;
            switch (type)
            {
                case CardFieldType.HeaderForSphere:
                    element = new TextBlock { Text = (data as Sphere)?.FullTitle, FontWeight = FontWeights.Bold, Margin = new Thickness(2, 6, 2, 2) };
                    break;
                case CardFieldType.HeaderForGroup:
                    element = new Border { Height = 6, BorderBrush = System.Windows.Media.Brushes.Black, BorderThickness = new Thickness(0, 0, 0, 1) };
                    break;
                case CardFieldType.Test:
                    // A direct cast: for a Test line, data must be a DataContextForCardDTestField,
                    // or an InvalidCastException is thrown.
                    var field = (DataContextForCardDTestField)data;
                    var line = new DockPanel { Margin = new Thickness(2, 1, 2, 1) };
                    var result = new TextBox { Width = 40, HorizontalContentAlignment = HorizontalAlignment.Center };
                    string column = ResultColumn(field);
                    // When no column is found, the box stays unbound and empty but is still shown.
                    if (column != null)
                        result.SetBinding(TextBox.TextProperty, new Binding("[" + column + "]") { Source = field.DataRowView, Mode = BindingMode.TwoWay });
                    // The field raises PropertyChanged for IsReadOnly, so the box locks and
                    // unlocks as that value changes.
                    result.SetBinding(TextBoxBase.IsReadOnlyProperty, new Binding(nameof(DataContextForCardDTestField.IsReadOnly)) { Source = field });
                    // The box is docked right and added first, so the description added last fills
                    // the remaining width.
                    DockPanel.SetDock(result, Dock.Right);
                    line.Children.Add(result);
                    line.Children.Add(new TextBlock { Text = field.Test?.Description, TextWrapping = TextWrapping.Wrap });
                    element = line;
                    break;
                case CardFieldType.AttentionForGroup:
                    var remarks = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, MinHeight = 40 };
                    // Without a P_comments column in the row's table, the remarks box is left
                    // unbound.
                    if (data is DataRowView row && row.Row.Table.Columns.Contains("P_comments"))
                        remarks.SetBinding(TextBox.TextProperty, new Binding("[P_comments]") { Source = row, Mode = BindingMode.TwoWay });
                    element = remarks;
                    break;
            }
            return element == null ? null : new KSekcja(element, false);
        }

        /// <summary>
        /// The column of the row that holds the attempt's mark: P and the place of the attempt's age
        /// level among the study's ages (from 1).
        /// </summary>
        public static string ResultColumn(DataContextForCardDTestField field)
        {
            // Both parents must be found; a missing level or age list gives null.
            var level = field.Test?.FindParent<Level>();
            var ages = level?.FindParent<KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager>()?.AgeCollection?.Ages;
            if (level == null || ages == null)
                return null;
            // The first age whose code matches wins, e.g. a match at index 1 gives "P2"; no match
            // returns null.
            for (int i = 0; i < ages.Count; i++)
                if (ages[i].AgeCodeName == level.Age)
                    return "P" + (i + 1);
            return null;
        }
    }
}
