using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Controls;

namespace BridaZa.Documents.General.BadanieContents
{
    /// <summary>
    /// Content of a generating card: a question and a button that runs the study's command to
    /// create the next cards. LastAnalysisCardName names the card that is locked by it.
    /// </summary>
    public class BCC_CreateNewCard : UserControl, IBadanieContent
    {
        private readonly TextBlock _locked = new TextBlock { TextWrapping = TextWrapping.Wrap, FontStyle = FontStyles.Italic, Margin = new Thickness(0, 10, 0, 0) };
        private readonly TextBlock _accept = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 10, 0, 0) };
        private readonly TextBlock _attention = new TextBlock { TextWrapping = TextWrapping.Wrap, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 10, 0, 0) };
        private string _lastAnalysisCardName;

        public BCC_CreateNewCard(BadanieViewModel badanie, string title, string question, ICommand createCommand)
        {
            Badanie = badanie;
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
            BBCode.ConvertBBCodeToInline(text.Inlines, question ?? "");
            var panel = new StackPanel { MaxWidth = 500, Margin = new Thickness(20), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 10) });
            panel.Children.Add(text);
            panel.Children.Add(_locked);
            panel.Children.Add(_accept);
            panel.Children.Add(_attention);
            panel.Children.Add(new Button
            {
                Content = title,
                Command = createCommand,
                IsEnabled = !badanie.IsPreviewMode,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(10, 2, 10, 2)
            });
            Content = panel;
        }

        /// <summary>
        /// The same with the action the button runs.
        /// </summary>
        public BCC_CreateNewCard(BadanieViewModel badanie, string title, string question, System.Action<object> create)
            : this(badanie, title, question, new Prism.Commands.DelegateCommand<object>(create))
        {
        }

        public BadanieViewModel Badanie { get; }

        /// <summary>
        /// What the user accepts by making the cards (e.g. the areas left empty); none when null.
        /// </summary>
        public string AcceptText
        {
            get => _accept.Text;
            set => _accept.Text = value ?? "";
        }

        /// <summary>
        /// A warning shown under the question; none when null.
        /// </summary>
        public string Attention
        {
            get => _attention.Text;
            set => _attention.Text = value ?? "";
        }

        /// <summary>
        /// The card whose results are locked once the new cards are made.
        /// </summary>
        public string LastAnalysisCardName
        {
            get => _lastAnalysisCardName;
            set
            {
                _lastAnalysisCardName = value;
                _locked.Text = string.IsNullOrEmpty(value) ? "" : $"Po utworzeniu kart nie można zmieniać wyników karty {value}.";
            }
        }

        public StyleResources StyleDefinition => null;
        public FrameworkElement GetViewControl() => this;
    }
}
