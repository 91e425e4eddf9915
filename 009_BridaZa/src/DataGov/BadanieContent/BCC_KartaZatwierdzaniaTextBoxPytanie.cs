using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridaZa.DataGov.BadanieContent
{
    /// <summary>
    /// The question before a study is locked as not finished: the question of
    /// BCC_UaktywnieniePytanie (title, attention text, TAK/NIE) with a box for the reason.
    /// </summary>
    public class BCC_KartaZatwierdzaniaTextBoxPytanie : BCC_UaktywnieniePytanie
    {
        public static readonly DependencyProperty MessageTextProperty = DependencyProperty.Register("MessageText", typeof(string), typeof(BCC_KartaZatwierdzaniaTextBoxPytanie), new PropertyMetadata(""));

        public BCC_KartaZatwierdzaniaTextBoxPytanie()
        {
            var box = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, MinHeight = 60, Margin = new Thickness(0, 6, 0, 6) };
            box.SetBinding(TextBox.TextProperty, new Binding(nameof(MessageText)) { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            ((Panel)Content).Children.Insert(1, box);
        }

        public string MessageText
        {
            get { return (string)GetValue(MessageTextProperty); }
            set { SetValue(MessageTextProperty, value); }
        }
    }
}
