using System.Windows;
using System.Windows.Controls;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Controls;

namespace BridaZa.Documents.General.BadanieContents
{
    /// <summary>
    /// Content of a card that shows only a message (BBCode: [b], [i], [/br]) in place of the card,
    /// e.g. why the card can't be shown yet.
    /// </summary>
    public class BCC_MessageBox : UserControl, IBadanieContent
    {
        private readonly TextBlock text = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 500, Margin = new Thickness(20) };
        private string message;

        public BCC_MessageBox(string message) : this()
        {
            TextMessage = message;
        }

        /// <summary>
        /// A message under its title in bold.
        /// </summary>
        public BCC_MessageBox(string title, string message) : this("[b]" + title + "[/b][/br][/br]" + message)
        {
        }

        public BCC_MessageBox()
        {
            Content = new Border
            {
                Child = text,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        public string Message => message;

        /// <summary>
        /// The message shown.
        /// </summary>
        public string TextMessage
        {
            get => message;
            set
            {
                message = value;
                text.Inlines.Clear();
                BBCode.ConvertBBCodeToInline(text.Inlines, value ?? "");
            }
        }
        public StyleResources StyleDefinition => null;
        public FrameworkElement GetViewControl() => this;
    }
}
