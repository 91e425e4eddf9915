/*
 * Turns each print copy's page wrappers into preview sheets and keeps them current. The
 * constructor subscribes to every copy's OnUpdated and, when a style set is given, switches the
 * copies to the print style (only the argument's presence is checked), then builds the sheets; any
 * update rebuilds them all. Print sends the sheets through a PrintDialog and remembers the chosen
 * printer. End is reached by printing, Back or closing the window: it unsubscribes, hands the
 * copies' sections back through DisposeSectionsCopy, raises EndPrintViewDialogEvent and leaves
 * both commands disabled.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using DalbeBex.Common;
using DalbeBex.Content.Documents.KDocumentMan;
using Prism.Commands;
using Prism.Mvvm;

namespace DalbeBex.Content.Printer
{
    /// <summary>
    /// The print preview of one or more documents: it lays each print copy out on pages in the
    /// print style, shows the pages, prints them on the printer the user picks, and gives the
    /// documents their sections back when the preview ends.
    /// </summary>
    public class PrinterViewModel : BindableBase
    {
        private readonly KMultiPagesCopy _pagesCopies;
        private readonly IPrintPreviewConfigLoadSave _configLoadSave;
        /// <summary>
        /// Set only by End; it gates both commands and makes End run once.
        /// </summary>
        private bool _ended;

        public ObservableCollection<PrintPage> DocumentPagesCollection { get; } = new ObservableCollection<PrintPage>();

        /// <summary>Raised after the pages were laid out again.</summary>
        public event SimpleEventHandler CollectionChanged;

        public event EventHandler<EndPrintViewDialogEventArgs> EndPrintViewDialogEvent;

        public DelegateCommand PrintCommand { get; }
        public DelegateCommand CloseCommand { get; }

        public PrinterViewModel(KMultiPagesCopy pagesCopies, StyleResources styleDefinition, IPrintPreviewConfigLoadSave configLoadSave)
        {
            _pagesCopies = pagesCopies;
            _configLoadSave = configLoadSave;
            // Print needs at least one sheet; RebuildPages raises CanExecuteChanged so the button
            // follows the page count.
            PrintCommand = new DelegateCommand(PrintExecute, () => !_ended && DocumentPagesCollection.Count > 0);
            CloseCommand = new DelegateCommand(() => End(false), () => !_ended);
            foreach (var copy in _pagesCopies)
            {
                copy.OnUpdated += PagesCopy_OnUpdated;
                if (styleDefinition != null)
                    copy.SetStyle(StyleResourcesType.Print);
            }
            RebuildPages();
        }

        private void PagesCopy_OnUpdated(object sender, KPaginator.PagesUpdatedEventArgs e)
        {
            RebuildPages();
        }

        private void RebuildPages()
        {
            // Rebuilds from scratch, copy by copy and page by page, so an update of one copy
            // redraws the pages of every copy.
            DocumentPagesCollection.Clear();
            foreach (var copy in _pagesCopies)
            {
                var pageProperties = copy.WrapperCreatorRef.PageProperties;
                foreach (var wrapper in copy.PageWrappers)
                {
                    // An element can have only one visual parent, so the wrapper is taken off its
                    // old sheet before the new Border adopts it.
                    WPFCommonFunctions.RemoveFromParent(wrapper);
                    // The margin becomes the padding, so a 794×1123 page with 38 on each side
                    // leaves the wrapper 718×1047.
                    var sheet = new Border
                    {
                        Width = pageProperties.Size.Width,
                        Height = pageProperties.Size.Height,
                        Background = Brushes.White,
                        Padding = pageProperties.Margin,
                        Child = wrapper
                    };
                    DocumentPagesCollection.Add(new PrintPage(sheet, pageProperties.Size));
                }
            }
            PrintCommand.RaiseCanExecuteChanged();
            CollectionChanged?.Invoke(this);
        }

        private void PrintExecute()
        {
            var dialog = new PrintDialog();
            // The stored text is a queue's FullName; it preselects that queue while the local
            // print server still lists it, else the dialog keeps its default, as it also does on a
            // PrintQueueException.
            string lastPrinter = _configLoadSave?.Load();
            if (!string.IsNullOrEmpty(lastPrinter))
            {
                try
                {
                    dialog.PrintQueue = new LocalPrintServer().GetPrintQueues().FirstOrDefault(q => q.FullName == lastPrinter) ?? dialog.PrintQueue;
                }
                catch (PrintQueueException)
                {
                }
            }
            // Cancelling returns without saving the printer or ending the preview.
            if (dialog.ShowDialog() != true)
                return;
            _configLoadSave?.Save(dialog.PrintQueue?.FullName);
            dialog.PrintDocument(CreateDocument().DocumentPaginator, "BridaZa");
            End(true);
        }

        /// <summary>
        /// Each sheet is painted into a fixed page through a brush, so the preview keeps its own
        /// elements while they print.
        /// </summary>
        public FixedDocument CreateDocument()
        {
            var document = new FixedDocument();
            foreach (var page in DocumentPagesCollection)
            {
                // Stretch None with top-left alignment paints the sheet at its own size from the
                // corner instead of scaling it.
                var fixedPage = new FixedPage { Width = page.Size.Width, Height = page.Size.Height };
                fixedPage.Children.Add(new Rectangle
                {
                    Width = page.Size.Width,
                    Height = page.Size.Height,
                    Fill = new VisualBrush(page.Content) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top }
                });
                fixedPage.Measure(page.Size);
                fixedPage.Arrange(new Rect(page.Size));
                document.Pages.Add(new PageContent { Child = fixedPage });
            }
            return document;
        }

        /// <summary>
        /// Ends the preview once: the documents get their sections back and the owner is told.
        /// </summary>
        public void End(bool printed)
        {
            // A second call, such as CloseContent after Print, stops here, so sections are handed
            // back once and the event fires once.
            if (_ended)
                return;
            _ended = true;
            foreach (var copy in _pagesCopies)
            {
                // From here on no update of this copy rebuilds the sheets.
                copy.OnUpdated -= PagesCopy_OnUpdated;
                copy.DisposeSectionsCopy();
            }
            PrintCommand.RaiseCanExecuteChanged();
            CloseCommand.RaiseCanExecuteChanged();
            EndPrintViewDialogEvent?.Invoke(this, new EndPrintViewDialogEventArgs(printed));
        }
    }
}
