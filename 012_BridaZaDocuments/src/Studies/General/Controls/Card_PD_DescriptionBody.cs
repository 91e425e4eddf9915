using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridaZa.Documents.Studies.General.Controls
{
    /// <summary>
    /// Text of a descriptive field of a summary card, bound to the property named by Field of its
    /// data context. The button puts the text the card generated (property Field + "Reset") in its
    /// place.
    /// </summary>
    public class Card_PD_DescriptionBody : UserControl
    {
        public static readonly DependencyProperty FieldProperty = DependencyProperty.Register(nameof(Field), typeof(string),
            typeof(Card_PD_DescriptionBody), new PropertyMetadata(null, (d, e) => ((Card_PD_DescriptionBody)d).Bind()));

        private readonly TextBox _text = new TextBox { TextWrapping = TextWrapping.Wrap, AcceptsReturn = true, MinHeight = 40 };

        public Card_PD_DescriptionBody()
        {
            var reset = new Button { Content = "Wstaw tekst wygenerowany", HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 2, 0, 0) };
            reset.Click += (s, e) => Reset();
            var panel = new DockPanel();
            DockPanel.SetDock(reset, Dock.Bottom);
            panel.Children.Add(reset);
            panel.Children.Add(_text);
            Content = panel;
        }

        public string Field
        {
            get { return (string)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        private void Bind()
        {
            _text.SetBinding(TextBox.TextProperty, new Binding(Field) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }

        private void Reset()
        {
            var source = DataContext;
            var generated = source?.GetType().GetProperty(Field + "Reset")?.GetValue(source);
            source?.GetType().GetProperty(Field)?.SetValue(source, generated);
            _text.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
        }
    }
}
