using System.Windows;
using System.Windows.Controls;

namespace BridaZa.Documents.Studies.General.Controls
{
    /// <summary>
    /// Title line of a descriptive field of a summary card; printed together with the body after it.
    /// </summary>
    public class Card_PD_DescriptionHeader : UserControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string),
            typeof(Card_PD_DescriptionHeader), new PropertyMetadata("", (d, e) => ((Card_PD_DescriptionHeader)d)._title.Text = (string)e.NewValue));

        private readonly TextBlock _title = new TextBlock { FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 5, 0, 2) };

        public Card_PD_DescriptionHeader()
        {
            Content = _title;
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }
}
