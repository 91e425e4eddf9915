using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DalbeBex.Content.Documents;
using BridaZa.DataGov.KORP.ExtensionCard;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// The written summary of the KORP profile: the spheres of high results (swr), of results right for
    /// the age (spr), one level below (sorlf) and further below (sorsf), the recommendations (nr) and
    /// the conclusions (wn1, wn2), each bound to the column of the card's row. On card PD (editable)
    /// each field has a button that takes the profile's text again; on card P the sentences the
    /// profile writes (its extension) stand above the fields.
    /// </summary>
    public class KSekcja_Podsumowanie_ext : UserControl
    {
        public static readonly string[] Fields = { "swr", "spr", "sorlf", "sorsf", "nr", "wn1", "wn2" };

        private readonly bool withRegenerate;
        private readonly StackPanel stack = new StackPanel();
        private readonly Dictionary<string, TextBox> texts = new Dictionary<string, TextBox>();
        private readonly Dictionary<string, TextBlock> generated = new Dictionary<string, TextBlock>();

        public readonly Button btRegenerate_swr, btRegenerate_spr, btRegenerate_sorlf, btRegenerate_sorsf, btRegenerate_nr, btRegenerate_wn1, btRegenerate_wn2;

        public KSekcja_Podsumowanie_ext(bool withRegenerate)
        {
            this.withRegenerate = withRegenerate;
            var buttons = new Dictionary<string, Button>();
            foreach (var field in Fields)
            {
                var panel = new DockPanel { Margin = new Thickness(0, 4, 0, 0) };
                var button = new Button { Content = "↻", Tag = field, Width = 24, Visibility = withRegenerate ? Visibility.Visible : Visibility.Collapsed };
                DockPanel.SetDock(button, Dock.Right);
                panel.Children.Add(button);
                var fieldStack = new StackPanel();
                var fromProfile = new TextBlock { TextWrapping = TextWrapping.Wrap, Visibility = Visibility.Collapsed };
                var text = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, MinHeight = 40 };
                fieldStack.Children.Add(fromProfile);
                fieldStack.Children.Add(text);
                panel.Children.Add(fieldStack);
                stack.Children.Add(panel);
                texts[field] = text;
                generated[field] = fromProfile;
                buttons[field] = button;
            }
            btRegenerate_swr = buttons["swr"];
            btRegenerate_spr = buttons["spr"];
            btRegenerate_sorlf = buttons["sorlf"];
            btRegenerate_sorsf = buttons["sorsf"];
            btRegenerate_nr = buttons["nr"];
            btRegenerate_wn1 = buttons["wn1"];
            btRegenerate_wn2 = buttons["wn2"];
            Content = stack;
        }

        /// <summary>
        /// Binds the fields to the card's row and, on card P, shows the profile's sentences above them.
        /// </summary>
        public void CreatePreBinding(DataRowView row, KORP_SummaryCardExtension extension = null)
        {
            foreach (var field in Fields)
            {
                if (row != null && row.Row.Table.Columns.Contains(field))
                    texts[field].SetBinding(TextBox.TextProperty, new Binding("[" + field + "]") { Source = row, Mode = BindingMode.TwoWay });
                var property = "A" + field.ToUpper();
                if (extension != null && typeof(KORP_SummaryCardExtension).GetProperty(property) != null)
                {
                    generated[field].SetBinding(TextBlock.TextProperty, new Binding(property) { Source = extension });
                    generated[field].Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The summary as one section of the card.
        /// </summary>
        public List<KSekcja> GetListOfSekcje()
        {
            return new List<KSekcja> { new KSekcja(this, false) };
        }
    }
}
