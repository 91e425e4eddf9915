/*
 * Backs a print-preview view. Each added page is wrapped in an A4 sheet with margins and a scaling
 * Viewbox, shown at an adjustable zoom, and can be ticked on or off with ToPrint. A single
 * PrintDialog holds the chosen queue and its PrintTicket. Choosing a printer copies the ticket's
 * copies, colour and duplex into the bindable properties, whose setters write any change back into
 * that ticket; it also refreshes PrintCapabilities and recomputes every page's margins against the
 * printer's unprintable edges. Printing sends the ticked pages in order through
 * PrintDocumentPaginator and then raises EndPrintViewDialogEvent, while PageCountToPrint tracks
 * copies times ticked pages.
 */
using CSharpClasses.Common;
using DalbeBex.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using System.Windows.Controls;
using System.Windows.Media;
using BridaZa.MainContentGov.Badania;
using BridaZa.Resources.Lang;

namespace BridaZa.ElementySystemu.Drukowanie
{
    public class PrinterViewModel : INotifyPropertyChanged
    {
        private ICommand _printCommand;
        private ICommand _closeCommand;
        private ICommand _copyCountIncrementCommand;
        private ICommand _copyCountDecrementCommand;

        /// <summary>
        /// Every item's Content is the outer sheet built by AddToPrint. CalculateMargin relies on
        /// that shape.
        /// </summary>
        private readonly ObservableCollection<PrintPage> M_DocumentPages; //Lista stron, które zostaną pokazane w PrintView
        /// <summary>
        /// A read-only view over the same list, so bindings follow changes but cannot add or remove
        /// pages.
        /// </summary>
        private readonly ReadOnlyObservableCollection<PrintPage> M_DocumentPagesReadOnly;

        public PrinterViewModel()
        {
            M_DocumentPages = new ObservableCollection<PrintPage>();
            M_DocumentPagesReadOnly = new ReadOnlyObservableCollection<PrintPage>(M_DocumentPages);

            LocalPrintServer ps = new LocalPrintServer();
            // Local and connected queues together form the printer list.
            PrintCollection = ps.GetPrintQueues(new[]  { EnumeratedPrintQueueTypes.Local, 
                                                        EnumeratedPrintQueueTypes.Connections,   });

            string defaultPrinterName = "";
            // If the default queue cannot be read, the name stays empty and no queue matches. No
            // printer, PrintDialog or capabilities then exist until the user picks one.
            try { defaultPrinterName = ps.DefaultPrintQueue.FullName; }
            catch (Exception) { }

            foreach (var p in PrintCollection)
            {
                if (p.FullName == defaultPrinterName)
                {
                    // Going through the setter creates the PrintDialog and loads the ticket and
                    // capabilities.
                    PrintSelected = p;
                    break;
                }
            }


            PrintCommand = new RelayCommand(PrintExecute, PrintCanExecute);
            CloseCommand = new RelayCommand(CloseExecute);

            // The can-execute checks of these two commands keep CopyCount between 1 and the
            // printer's MaxCopyCount.
            CopyCountIncrementCommand = new RelayCommand(CopyCountIncrementExecute, CopyCountIncrementCanExecute);
            CopyCountDecrementCommand = new RelayCommand(CopyCountDecrementExecute, CopyCountDecrementCanExecute);
        }


        public ICommand PrintCommand
        {
            get { return _printCommand; }
            private set
            {
                if (Equals(_printCommand, value))
                    return;

                _printCommand = value;
                OnPropertyChanged("PrintCommand");
            }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            private set
            {
                if (Equals(_closeCommand, value))
                    return;

                _closeCommand = value;
                OnPropertyChanged("CloseCommand");
            }
        }

        /// <summary>
        /// Raised by CloseExecute with this view model as the argument.
        /// </summary>
        public event Action<object> EndPrintViewDialogEvent;
        /// <summary>
        /// Raised with the new mode each time PrinterColorMode changes.
        /// </summary>
        public event Action<OutputColor?> OutputColorChanged;

        public ICommand CopyCountIncrementCommand
        {
            get { return _copyCountIncrementCommand; }
            private set
            {
                if (Equals(_copyCountIncrementCommand, value))
                    return;

                _copyCountIncrementCommand = value;
                OnPropertyChanged("CopyCountIncrementCommand");
            }
        }

        public ICommand CopyCountDecrementCommand
        {
            get { return _copyCountDecrementCommand; }
            private set
            {
                if (Equals(_copyCountDecrementCommand, value))
                    return;

                _copyCountDecrementCommand = value;
                OnPropertyChanged("CopyCountDecrementCommand");
            }
        }

        //Właściwośc wystawiona na strony wyświetlane w PrintView
        public ReadOnlyObservableCollection<PrintPage> DocumentPagesCollection
        {
            get { return M_DocumentPagesReadOnly; }
        }

        //Dodajemy dokument do odpowiedniego PrintDocumentViewModelBase
        public void AddToPrint(KDokument kDoc)
        {
            // Every page gets the document's own Margin as the requested margin.
            var pages = kDoc.GetPagesForPrint();
            foreach (var p in pages)
            {
                AddToPrint(p, kDoc.Margin);
            }
        }

        //Dodajemy kartę wizyty do odpowiedniego PrintDocumentViewModelBase
        public void AddToPrint(FrameworkElement page, Thickness margin)
        {
            if (page == null)
            {
                throw new Exception("Spodziewano się strony do druku, a jej nie otrzymano.");
            }

            //Remove page from current parent
            page.RemoveFromParent();

            //Tworzenie Border dla rzeczywistej strony wraz z marginesami
            var border = new Border()
                         {
                             Width = KDokument.PageSizeA4.Width - (margin.Left + margin.Right),
                             Height = KDokument.PageSizeA4.Height - (margin.Top + margin.Bottom),
                             Child = page,
                             Tag = margin,

                         };

            // Viewbox dostosowująca skalę do marginesów
            var viewbox = new Viewbox()
                          {
                              StretchDirection = StretchDirection.DownOnly,
                              HorizontalAlignment = HorizontalAlignment.Center,
                              VerticalAlignment = VerticalAlignment.Center,
                              Child = border
                          };

            //Teraz należy strone obudować marginesami(margin param)
            var stronaZMarginesami = new Border()
                                     {
                                         Background = Brushes.White,
                                         Width = KDokument.PageSizeA4.Width,
                                         Height = KDokument.PageSizeA4.Height,
                                         Child = viewbox,
                                         Focusable = false,
                                         IsHitTestVisible = false
                                     };

            // The sheet is an outer white A4 border whose Padding, set by CalculateMargin, leaves
            // room for a DownOnly Viewbox holding the inner border. The inner border is A4 minus
            // the requested margins: for example, margins of 50 on both sides make it the A4 width
            // minus 100. It carries those margins in Tag. The page is detached first because an
            // element still inside another tree cannot become the border's Child.
            PrintPage pp = new PrintPage(stronaZMarginesami);
            CalculateMargin(pp);
            // New pages take the current zoom so they match the pages added earlier.
            ChangeZoom(pp, PreviewZoom);

            //Dodajemy obserwację wybrania/odwybrania pokazania strony w drukowaniu
            pp.PropertyChanged += Pp_PropertyChanged;

            //Dodajemy do zbioru stron
            M_DocumentPages.Add(pp);

            //Przeliczamy ilość stron do wydrukowania
            CalculatePrintPageCount();
        }

        //Zmiana statusu zaznaczenia strony
        private void Pp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the ToPrint flag affects the count; other property changes are ignored.
            if (e.PropertyName == "ToPrint")
            {
                CalculatePrintPageCount();
            }
        }

        //Czyścimy wszystko co związane z drukowaniem
        public void Clear()
        {

            // With every page removed, the count drops to zero.
            M_DocumentPages.Clear();
            CalculatePrintPageCount();
        }

        //Wyliczenie rzeczywistego Marginesu - czasami może się okazać, że drukarka uniemożliwia
        //drukowanie w ustawionych przez nas miejscach
        private void CalculateMargin(PrintPage pp)
        {
            try
            {
                // These casts follow the sheet built in AddToPrint. Content of any other shape
                // throws and ends in the message box below.
                Border pageWithMargins = (Border)pp.Content;
                Border bPage = (Border)((Viewbox)pageWithMargins.Child).Child;
                // The requested margin is read from Tag every time, so a new printer starts from
                // it rather than from an earlier result.
                Thickness minMargin = (Thickness)bPage.Tag;

                //Obliczamy minimalny margines jaki można zastosować. Ustawien drukarki pozwalają na drukowanie tylko w określonym obszarze
                if (PrintCapabilities != null)
                {
                    // Without capabilities or without the media size, the requested margin is used
                    // unchanged.
                    if (PrintCapabilities.OrientedPageMediaWidth.HasValue && PrintCapabilities.OrientedPageMediaHeight.HasValue)
                    {
                        // Each side takes the larger of the printer's unprintable edge and the
                        // requested margin, e.g. width 816, origin 20, extent 770 gives a right
                        // edge of 26, so a requested right margin of 10 becomes 26.
                        minMargin = new Thickness(Math.Max(PrintCapabilities.PageImageableArea.OriginWidth, minMargin.Left), //margines z lewej nie może być mniejszy niż obszar niedrukowalny
                                                  Math.Max(PrintCapabilities.PageImageableArea.OriginHeight, minMargin.Top), //margines na górze nie może być mniejszy niż obszar niedrukowalny
                                                  Math.Max(PrintCapabilities.OrientedPageMediaWidth.Value - PrintCapabilities.PageImageableArea.ExtentWidth - PrintCapabilities.PageImageableArea.OriginWidth, minMargin.Right),
                                                  Math.Max(PrintCapabilities.OrientedPageMediaHeight.Value - PrintCapabilities.PageImageableArea.ExtentHeight - PrintCapabilities.PageImageableArea.OriginHeight, minMargin.Bottom));
                    }
                }

                // The outer sheet's Padding shrinks the space of the Viewbox, which scales the
                // inner page down to fit instead of cutting it off.
                pageWithMargins.Padding = minMargin;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wystąpił błąd z przygotowaniu strony do wydruku:\n" + ex.Message);
            }
        }

        #region ustawienia okna podglądu

        /// <summary>
        /// Podgląd - wielkość zmiany zoomu
        /// </summary>
        private double _previewZoomDelta = 0.1;
        /// <summary>
        /// Step for zoom changes. Half of it is also the lower limit of PreviewZoom.
        /// </summary>
        public double PreviewZoomDelta
        {
            get { return _previewZoomDelta; }
            set
            {
                if (_previewZoomDelta == value)
                    return;

                _previewZoomDelta = value;
                OnPropertyChanged("PreviewZoomDelta");
            }
        }
        /// <summary>
        /// Podgląd - stan zoomu
        /// </summary>
        private double _previewZoom = 0.4;
        public double PreviewZoom
        {
            get { return _previewZoom; }
            set
            {
                if (_previewZoom == value)
                    return;

                // Clamped to the range [PreviewZoomDelta/2, 20]. With a delta of 0.1, a value of
                // 0.01 becomes 0.05 and 25 becomes 20.
                if (value < (PreviewZoomDelta / 2.0)) value = (PreviewZoomDelta / 2.0);
                if (value > 20) value = 20;


                // After clamping, the value may equal the current zoom again, for example when
                // asking for 0.01 while already at 0.05.
                if (value == _previewZoom)
                    return;

                // Every page is resized before the new zoom is stored. PageMaxWidth is raised
                // because the widths have just changed.
                foreach (var cp in M_DocumentPages)
                {
                    ChangeZoom(cp, value);
                }

                _previewZoom = value;
                OnPropertyChanged("PageMaxWidth");
                OnPropertyChanged("PreviewZoom");
            }
        }
        //Funkcja zmiany zoomu
        private void ChangeZoom(PrintPage pp, double zoom)
        {
            // Sizes scale from the original size, not the current one, so zooming never compounds:
            // a page 800 wide at zoom 0.4 becomes 320.
            pp.ActualPageWidth = pp.OriginalPageWidth * zoom;
            pp.ActualPageHeight = pp.OriginalPageHeight * zoom;
        }

        public double PageMaxWidth
        {
            get
            {
                // Returns the widest page at the current zoom, or 0 when there are no pages.
                double result = 0;
                foreach (PrintPage pp in M_DocumentPages)
                {
                    result = Math.Max(pp.ActualPageWidth, result);
                }
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Lista drukarek
        /// </summary>
        private PrintQueueCollection _printCollection;
        public PrintQueueCollection PrintCollection
        {
            get { return _printCollection; }
            private set
            {
                if (Equals(_printCollection, value))
                    return;

                _printCollection = value;
                OnPropertyChanged("PrintCollection");
            }
        }
        /// <summary>
        /// Wybrana drukarka
        /// </summary>
        private PrintQueue _printSelected;
        public PrintQueue PrintSelected
        {
            get { return _printSelected; }
            set
            {
                if (Equals(_printSelected, value))
                    return;

                _printSelected = value;
                // The handler runs before PrintSelected is announced. By then the ticket,
                // capabilities and copy settings already match the new printer.
                OnPrintSelectedChanged();

                OnPropertyChanged("PrintSelected");
            }
        }
        //Gdy nastąpiła zmiana drukarki
        private void OnPrintSelectedChanged()
        {
            if (PrintDialog == null)
            {
                // Created on first need and kept. Its PrintTicket is the one every setting below
                // writes to.
                PrintDialog = new PrintDialog();
            }

            if (PrintSelected != null)
            {
                try
                {
                    // The user's choice of destination printer.
                    PrintDialog.PrintQueue = PrintSelected;

                    // Create a PrintTicket for the printer.
                    PrintDialog.PrintTicket = PrintSelected.DefaultPrintTicket;

                    // Setting PrintCapabilities also announces the colour and duplex lists.
                    PrintCapabilities = PrintDialog.PrintQueue.GetPrintCapabilities(PrintDialog.PrintTicket);

                    //Ustawienia drukowania
                    if (PrintTicket != null && PrintTicket.CopyCount is int)
                    {
                        // Copies, colour and duplex are taken from the default ticket only when it
                        // states a copy count. Each setter writes its value back into the same
                        // ticket.
                        CopyCount = PrintTicket.CopyCount.Value;

                        PrinterColorMode = PrintTicket.OutputColor;
                        PrinterDuplexing = PrintTicket.Duplexing;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(TextDict.GetText("txtPrintPrintProblem", new[] { PrintSelected?.FullName }), TextDict.GetText("txtPrintTitle"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    // Clearing the selection re-enters this handler with null. That call skips the
                    // ticket setup and only recomputes margins with whatever PrintCapabilities now
                    // holds; the return then stops this call from recomputing them again.
                    PrintSelected = null;
                    return;
                }
            }

            //Przeliczanie marginesów
            //Czasami szczególne ustawienia drukarki powodują konieczność wyliczenia rzeczywistych marginesów
            foreach (var pp in M_DocumentPages)
            {
                // Padding depends on the printer's imageable area, so every page is redone.
                CalculateMargin(pp);
            }
        }


        //Szybki dostęp do PrintTicket, żeby ostatnio ustawiane wartości zarówno wyboru drukarki jak wybranych ustawień przenosiły ustawienia
        //z ostatniego zadania wydruku
        private PrintTicket PrintTicket => PrintDialog?.PrintTicket;

        /// <summary>
        /// Dialog do druku
        /// </summary>
        private PrintDialog _printDialog;
        public PrintDialog PrintDialog
        {
            get { return _printDialog; }
            private set
            {
                if (Equals(_printDialog, value))
                    return;

                _printDialog = value;
                OnPropertyChanged("PrintDialog");
            }
        }

        /// <summary>
        /// Lista naszego wyporażenia
        /// </summary>
        private PrintCapabilities _printCapabilities;

        public PrintCapabilities PrintCapabilities
        {
            get { return _printCapabilities; }
            private set
            {
                if (Equals(_printCapabilities, value))
                    return;

                _printCapabilities = value;
                // Both lists are derived from the capabilities, so bindings to them must refresh
                // as well.
                OnPropertyChanged("PrintPossibleColors");
                OnPropertyChanged("PrintPosibleDuplexing");
                OnPropertyChanged("PrintCapabilities");
            }
        }

        /// <summary>
        /// Lista zestawów kolorów drukowania 
        /// </summary>
        public ReadOnlyCollection<OutputColor> PrintPossibleColors => PrintCapabilities?.OutputColorCapability;

        /// <summary>
        /// Wybrany tryb drukowania
        /// </summary>
        private OutputColor? _printerColorMode;
        public OutputColor? PrinterColorMode
        {
            get { return _printerColorMode; }
            set
            {
                if (_printerColorMode == value)
                    return;

                _printerColorMode = value;
                OnPrinterColorModeChanged();

                OnPropertyChanged("PrinterColorMode");
            }
        }


        private void OnPrinterColorModeChanged()
        {
            // PrintDialog must exist here, which is the case once a printer has been selected.
            PrintDialog.PrintTicket.OutputColor = PrinterColorMode;
            OutputColorChanged?.Invoke(PrinterColorMode);
        }

        /// <summary>
        /// Null while no capabilities are known.
        /// </summary>
        public ReadOnlyCollection<Duplexing> PrintPosibleDuplexing => PrintCapabilities?.DuplexingCapability;

        /// <summary>
        /// Wybrany sposób druku 2 stron
        /// </summary>
        private Duplexing? _printerDuplexing;
        public Duplexing? PrinterDuplexing
        {
            get { return _printerDuplexing; }
            set
            {
                if (_printerDuplexing == value)
                    return;

                _printerDuplexing = value;
                OnPrinterDuplexingChanged();

                OnPropertyChanged("PrinterDuplexing");
            }
        }

        private void OnPrinterDuplexingChanged()
        {
            // Writes into the current ticket, which PrintDocument uses for the job.
            PrintDialog.PrintTicket.Duplexing = PrinterDuplexing;
        }




        private void CloseExecute()
        {
            // Listeners receive this view model and close the print view.
            EndPrintViewDialogEvent?.Invoke(this);
        }


        //Flaga informująca, czy widok ma pozwalac na wydrukowanie
        private bool _canPrint = true;
        /// <summary>
        /// Together with a selected printer, this decides whether PrintCommand is enabled.
        /// </summary>
        public bool CanPrint
        {
            get { return _canPrint; }
            set
            {
                if (_canPrint == value)
                    return;

                _canPrint = value;
                OnPropertyChanged("CanPrint");
            }
        }


        //Funkcja do druku
        private void PrintExecute()
        {
            if (PrintSelected == null)
            {
                MessageBox.Show("Nie można wydrukować, ponieważ nie wybrano drukarki do wydruku.", "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The ticket carries copies, colour and duplex, so printing stops without it.
            if (PrintDialog == null || PrintTicket == null)
            {
                MessageBox.Show("Błąd przygotowania zadania dla drukarki. Nie można drukować");
                return;

            }

            try
            {
                //Tworzymy listę stron do wydrukowania
                PrintDocumentPaginator pag = new PrintDocumentPaginator();
                // Pages go in list order, and unticked ones are skipped. The printed elements are
                // the whole A4 sheets, including their padding.
                foreach (PrintPage pp in M_DocumentPages)
                {
                    if (pp.ToPrint)
                    {
                        pag.AddPage(pp.Content);
                    }
                }

                //Rozpoczynamy czynność drukowania
                PrintDialog.PrintDocument(pag, "BridaZa - wydruk karty");

            }
            catch (Exception e)
            {
                // The error message is shown, and the view still closes below.
                MessageBox.Show(e.Message);
            }

            // The view closes after success or a caught error, but not after the two early returns
            // above.
            CloseExecute();
        }

        //Funkcja warunkująca druk
        private bool PrintCanExecute()
        {
            return PrintSelected != null && CanPrint;
        }

        //Wyliczenie ilości stron do wydruku
        private void CalculatePrintPageCount()
        {
            // For example, 3 copies with 2 of 5 pages ticked gives 6.
            PageCountToPrint = CopyCount * M_DocumentPages.Where(x => x.ToPrint).Count();

        }

        //Ilość stron do wydruku
        private int _pageCountToPrint;
        public int PageCountToPrint
        {
            get { return _pageCountToPrint; }
            private set
            {
                if (_pageCountToPrint == value)
                    return;

                _pageCountToPrint = value;
                OnPropertyChanged("PageCountToPrint");
            }
        }



        private void CopyCountIncrementExecute()
        {
            if (PrintTicket == null || PrintSelected == null)
                return;

            // MaxCopyCount is nullable. When it is null, the lifted comparison is false, so this
            // guard never stops the increment.
            if (PrintCapabilities != null && (CopyCount >= PrintCapabilities.MaxCopyCount))
                return;

            CopyCount++;
        }

        private bool CopyCountIncrementCanExecute()
        {
            if (PrintCapabilities == null)
                return false;

            // With MaxCopyCount null, the comparison is false, so the command is disabled even
            // though the execute method would allow the increment.
            return CopyCount < PrintCapabilities.MaxCopyCount;
        }

        private void CopyCountDecrementExecute()
        {
            if (PrintTicket == null || PrintSelected == null)
                return;


            // There is no lower bound here; the floor of 1 comes from
            // CopyCountDecrementCanExecute.
            CopyCount--;
        }

        private bool CopyCountDecrementCanExecute()
        {
            if (PrintTicket == null || PrintSelected == null)
                return false;

            // 1 is the smallest count offered.
            if (CopyCount <= 1)
                return false;

            return true;
        }

        private int _copyCount = 1;
        public int CopyCount
        {
            get { return _copyCount; }
            set
            {
                if (_copyCount == value)
                    return;

                _copyCount = value;
                //WAŻNE! Przeliczamy ilośc stron do wydrukowania!
                OnPropertyChanged("PageCountToPrint");
                // The change handler may set CopyCount again to correct it. The inner call
                // finishes first, and this call then announces the corrected value.
                OnCopyCountChanged();

                OnPropertyChanged("CopyCount");
            }
        }

        private void OnCopyCountChanged()
        {
            if (PrintTicket == null || PrintSelected == null)
            {
                // Without a printer and ticket, the count snaps back to 1. Setting 3 stores 3,
                // then this call sets 1; that call's own handler finds the same state and sets 1
                // again, which is already stored, so it returns.
                CopyCount = 1;
                return;
            }

            // Above the printer's limit the count is cut to it: 120 with a maximum of 99 becomes
            // 99. The nested set writes 99 to the ticket, and this call then writes it again.
            if (PrintCapabilities != null && PrintCapabilities.MaxCopyCount is int && CopyCount > PrintCapabilities.MaxCopyCount)
            {
                CopyCount = PrintCapabilities.MaxCopyCount.Value;
            }

            // The ticket, not just this property, decides how many copies the printer makes.
            PrintDialog.PrintTicket.CopyCount = CopyCount;


            // Keeps PageCountToPrint equal to copies times ticked pages.
            CalculatePrintPageCount();
        }

        #region PropertyChanged

        /// <summary>
        /// NonSerialized keeps subscribers out of any serialized form of the view model.
        /// </summary>
        [NonSerialized] private PropertyChangedEventHandler _propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler newPropertyChanged;
                PropertyChangedEventHandler oldProperyChanged;
                // Lock-free add: read the delegate, build the combined one, and store it only if
                // no other thread changed the field in the meantime; otherwise retry.
                do
                {
                    oldProperyChanged = _propertyChanged;
                    newPropertyChanged = (PropertyChangedEventHandler)Delegate.Combine(oldProperyChanged, value);
                } while (Interlocked.CompareExchange(ref _propertyChanged, newPropertyChanged, oldProperyChanged) != oldProperyChanged);
            }
            remove
            {
                PropertyChangedEventHandler newPropertyChanged;
                PropertyChangedEventHandler oldProperyChanged;
                // The same retry loop, used for removal.
                do
                {
                    oldProperyChanged = _propertyChanged;
                    newPropertyChanged = (PropertyChangedEventHandler)Delegate.Remove(oldProperyChanged, value);
                } while (Interlocked.CompareExchange(ref _propertyChanged, newPropertyChanged, oldProperyChanged) != oldProperyChanged);
            }
        }

        //Virtual - żeby można było rozbudować właściwość w klasie pochodnej
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a concurrent unsubscribe cannot null the field
            // between the check and the call.
            var handler = _propertyChanged;
            if (handler != null)
            { handler(this, new PropertyChangedEventArgs(propertyName)); }
        }

        #endregion
    }
}
