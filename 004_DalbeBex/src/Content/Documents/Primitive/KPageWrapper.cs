/*
 * Builds one printed page as a three-row grid: the content fills the star row, while the footer
 * and a bottom line below it take only the height they need. The bottom line docks the page
 * counter at the right edge, the document id left of it, and lets the message fill the rest. The
 * page number and the page count are kept as strings and rebuilt together into "n / m" whenever
 * either one changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.Documents.Primitive
{
    /// <summary>
    /// One page of a KDocument: the page content, the footer under it, and a bottom line with the
    /// document's message, its id and "page / pages".
    /// </summary>
    public class KPageWrapper : Grid
    {
        /// <summary>
        /// Stretching makes the page content fill the whole star row instead of sizing to itself.
        /// </summary>
        private readonly ContentControl _content = new ContentControl { VerticalContentAlignment = VerticalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Stretch };
        private readonly ContentControl _footer = new ContentControl();
        private readonly TextBlock _bottomMessage = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private readonly TextBlock _documentFullId = new TextBlock { Margin = new Thickness(8, 0, 8, 0) };
        private readonly TextBlock _pageNumber = new TextBlock();
        private string _pageNumberText;
        private string _pagesCountText;

        public KPageWrapper()
        {
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            SetRow(_footer, 1);
            var bottomLine = new DockPanel { LastChildFill = true };
            SetRow(bottomLine, 2);
            // Both elements dock right, and the first one added sits outermost, so the counter
            // ends up at the very edge and the id to its left.
            DockPanel.SetDock(_pageNumber, Dock.Right);
            DockPanel.SetDock(_documentFullId, Dock.Right);
            bottomLine.Children.Add(_pageNumber);
            bottomLine.Children.Add(_documentFullId);
            // Added last under LastChildFill, the message takes the leftover width and wraps
            // within it.
            bottomLine.Children.Add(_bottomMessage);
            // No row is set, so the content stays in row 0, the star row.
            Children.Add(_content);
            Children.Add(_footer);
            Children.Add(bottomLine);
        }

        public FrameworkElement PageContent
        {
            get => (FrameworkElement)_content.Content;
            set => _content.Content = value;
        }

        public Grid PageFooter
        {
            get => (Grid)_footer.Content;
            set => _footer.Content = value;
        }

        public string BottomMessage
        {
            get => _bottomMessage.Text;
            set => _bottomMessage.Text = value;
        }

        public string DocumentFullId
        {
            get => _documentFullId.Text;
            set => _documentFullId.Text = value;
        }

        public string PageNumber
        {
            get => _pageNumberText;
            set { _pageNumberText = value; UpdatePageNumber(); }
        }

        public string PagesCount
        {
            get => _pagesCountText;
            set { _pagesCountText = value; UpdatePageNumber(); }
        }

        private void UpdatePageNumber()
        {
            // A part not yet set interpolates as empty, e.g. " / 5" when only PagesCount is 5.
            _pageNumber.Text = $"{_pageNumberText} / {_pagesCountText}";
        }
    }
}
