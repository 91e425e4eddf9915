/*
 * Turns laid-out pages into print output. Each path fills a PrintDocumentPaginator and then either
 * sends it to a printer through PrintDialog, or writes it as XPS into an in-memory package that
 * PdfSharp.Xps converts to a PDF file. CreateStream leaves the stream, the package and its
 * PackageStore registration in instance fields. PrintToPdf reads those fields and Close releases
 * them, so one helper serves one output and Close is called last. PrintStudy is the entry point
 * for a study: it defers page collection through the dispatcher and closes its helper itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Xps;
using BridaZa.MainContentGov.Badania;
using Microsoft.Win32;
using CSharpClasses.Common;
using Xps = System.Windows.Xps.Packaging;
using IOPath = System.IO.Path;
using BridaZa.MainContentGov.Badania.Konwertery;
using BridaZa.Properties;
using BridaZa.Resources.Lang;
using PdfSharp.Xps;
using PdfXps = System.IO.Packaging.Package;
using BridaZa.Documents.General;
using DalbeBex.Content.Documents;

namespace BridaZa.ElementySystemu.Drukowanie
{
    public class PrintHelper
    {
        /// <summary>
        /// Backing store of the XPS package made by CreateStream. PrintToPdf reads the converted
        /// document back from it.
        /// </summary>
        private MemoryStream xpsStream = null; 
        private System.IO.Packaging.Package package;
        /// <summary>
        /// URI under which package is registered in PackageStore. Close needs it to unregister the
        /// package.
        /// </summary>
        private Uri packageUri;

        /// <summary>
        /// Builds a proposed file name from the study row and lets the user pick the target. It
        /// then renders the pages to XPS in memory and converts that into the chosen PDF file.
        /// Cancelling the dialog, or having no pages, ends without writing anything.
        /// </summary>
        public void PrintToPdf(PrintDocumentPaginator paginatorWithPages, BadanieViewModel badanieViewModel, bool printAll)
        {
            var saveFileDialog = new SaveFileDialog { FileName = $"{((string) badanieViewModel.BadanieRowView["Nazwisko"]).RemoveWhitespaces()}_{((string)badanieViewModel.BadanieRowView["Imie"]).RemoveWhitespaces()}_" };

            if (!string.IsNullOrEmpty(Settings.Default.DefaultSavePDFPath) && Directory.Exists(Settings.Default.DefaultSavePDFPath))
            {
                saveFileDialog.InitialDirectory = Settings.Default.DefaultSavePDFPath;
            }
            else
            {
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            //Znak "/" w nazwie badania powodował błędy wynikające z niepoprawnej nazwy pliku dla karty.
            //Dlatego znaki niedozwolone są zastępowane, a błędy zgłaszane odpowiednimi komunikatami
            var typConv = new TypBadaniaConverter();
            saveFileDialog.FileName += typConv.ConvertShort(((string)badanieViewModel.BadanieRowView["typ_badania"]).RemoveWhitespaces());
            
            // When only the shown card is printed, its title is appended, so separate cards of one
            // study get different names.
            if (!printAll)
            {
                saveFileDialog.FileName += "_" + badanieViewModel._currentKarta.Title;
            }

            //W nazwie pliku nie mogą pojawić się znaki zarezerwowane np. /,\,:,,,+
            foreach (char c in IOPath.GetInvalidFileNameChars())
            {
                // Each invalid character becomes '_', so for example "A/B" turns into "A_B".
                saveFileDialog.FileName = saveFileDialog.FileName.Replace(c, '_');
            }

            saveFileDialog.DefaultExt = ".pdf";
            saveFileDialog.Filter = "Plik PDF (.pdf)|*.pdf";

            try
            {
                var res = saveFileDialog.ShowDialog();
                // ShowDialog returns null or false when the user cancels.
                if (!res.HasValue || !res.Value)
                {
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Wystąpił błąd przy próbie wybrania ścieżki zapisu.\nDokument PDF nie może zostać zapisany.", "Zapis do PDF", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // A null result means the paginator had no pages.
            FixedDocumentSequence xpsDoc = CreateStream(paginatorWithPages);

            if (xpsDoc == null)
            {
                return;
            }

            package.Close();

            // package.Close has already flushed every part into xpsStream, so the converter reads
            // a complete package. The wait cursor covers the conversion.
            using (WaitCursor wc = new WaitCursor())
            {
                try
                {
                    // Convert XPS document to PDF document in the chosen file.
                    const int PDF_PLIKWYJSIOWY = 0;

                    var xpsDocument = PdfSharp.Xps.XpsModel.XpsDocument.Open(xpsStream);

                    string filePDF = saveFileDialog.FileName;
                    XpsConverter.Convert(xpsDocument, filePDF, PDF_PLIKWYJSIOWY);
                }
                catch (IOException ioException)
                {
                    // Only IO errors are caught and shown here; other conversion errors propagate
                    // to the caller.
                    MessageBox.Show(ioException.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                //Zapamiętanie ścieżki
                Settings.Default.DefaultSavePDFPath = IOPath.GetDirectoryName(saveFileDialog.FileName);
                // The directory is remembered even after an IO error. It becomes the next dialog's
                // start folder if it still exists then.
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Prints a document in the Clear style. Its pages are laid out at the paginator's page
        /// size and sent straight to a printer chosen in the print dialog.
        /// </summary>
        public void PrintClearDocument(KDocument dok)
        {
            dok.CurrentStyleType = DalbeBex.Common.StyleResourcesType.Clear;

            var paginatorWithPages = new PrintDocumentPaginator();
            AddPages(paginatorWithPages, dok);

            PrintPreview(null, paginatorWithPages);
        }

        /// <summary>
        /// Each page is measured and arranged at the paginator's page size before it is added. This
        /// gives it a final layout when XpsDocumentWriter or the printer renders it.
        /// </summary>
        private static void AddPages(PrintDocumentPaginator paginatorWithPages, KDocument dok)
        {
            foreach (FrameworkElement p in dok.GetPagesA4ForPrint_tmp())
            {
                p.Measure(paginatorWithPages.PageSize);
                p.Arrange(new Rect(new Point(0, 0), paginatorWithPages.PageSize));
                paginatorWithPages.AddPage(p);
            }
        }

        /// <summary>
        /// The study window's print: the card shown goes to the printer, or to a PDF file with the
        /// study's other cards when printAll. A card not shown yet makes its document first, and
        /// the pages are taken once the documents are laid out.
        /// </summary>
        public static void PrintStudy(BadanieViewModel badanie, bool toPdf, bool printAll)
        {
            // With printAll, only cards whose tab is visible are printed. Otherwise the list holds
            // just the current card, which may be null; the null checks below skip it.
            var cards = printAll ? badanie.KartyBadania.Where(x => x.VisibleOnTab == Visibility.Visible).ToList() : new List<KartaBadania> { badanie.CurrentKarta };
            foreach (var karta in cards)
                if (karta != null && karta.Dokument == null)
                    karta.PrepareDocument();
            // Page collection is queued at KPaginator.DISPATCHERPRIORITY_FOR_PDF_PRINTING. It runs
            // after this method returns, and after queued work of higher priority.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DalbeBex.Content.Documents.KDocumentMan.KPaginator.DISPATCHERPRIORITY_FOR_PDF_PRINTING, new Action(() =>
            {
                var paginatorWithPages = new PrintDocumentPaginator();
                foreach (var karta in cards)
                    if (karta?.Dokument != null)
                        AddPages(paginatorWithPages, karta.Dokument);
                var helper = new PrintHelper();
                if (toPdf)
                    helper.PrintToPdf(paginatorWithPages, badanie, printAll);
                else
                    helper.PrintPreview(null, paginatorWithPages);
                // Releases the XPS stream and the package registration, whichever output was
                // chosen.
                helper.Close();
            }));
        }

        /// <summary>
        /// With a viewer, the default printer is used without a dialog unless it cannot be found,
        /// and the pages are shown in the viewer as XPS. With null, the dialog is always shown and
        /// the pages go straight to the chosen printer.
        /// </summary>
        public void PrintPreview(DocumentViewer printPreview, PrintDocumentPaginator paginatorWithPages)
        {
            bool fWithPrintPreview = true;
            if (printPreview == null)
            {
                fWithPrintPreview = false;
                printPreview = new DocumentViewer();
            }

            // Create print dialog.
            PrintDialog printDlg = new PrintDialog();
            if (fWithPrintPreview)
            {
                try
                {
                    // Get default printer queue.
                    printDlg.PageRangeSelection = PageRangeSelection.AllPages;
                    // If this lookup fails, PrintQueue is left unset, the message goes to the
                    // console, and the dialog below is shown instead.
                    printDlg.PrintQueue = LocalPrintServer.GetDefaultPrintQueue();
                    printDlg.PrintTicket = printDlg.PrintQueue.DefaultPrintTicket;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            // Show print dialog.
            if ((printDlg.PrintQueue == null) || (!fWithPrintPreview))
            {
                // Cancelling ends here; nothing is printed or previewed.
                if (printDlg.ShowDialog() != true)
                {
                    return;
                }
            }

            // Covers a dialog that was confirmed but still has no queue.
            if (printDlg.PrintQueue == null)
            {
                return;
            }

            if (fWithPrintPreview)
            {
                // Create xps stream and bind it to print preview control.
                FixedDocumentSequence fds = CreateStream(paginatorWithPages);
                // CreateStream returns null when there are no pages, which leaves the viewer with
                // no document.
                printPreview.Document = fds;
            }
            else
            {
                // Print directly to printer.
                printDlg.PrintDocument(paginatorWithPages, "BridaZa - Karta Badania");
            }
        }

        /// <summary>
        /// Writes all pages into a new XPS package held in a MemoryStream and returns the document
        /// sequence read from it. With a dialog, its PrintTicket is passed to the writer along with
        /// the pages. With zero pages, nothing is created and null is returned.
        /// </summary>
        public FixedDocumentSequence CreateStream(PrintDocumentPaginator paginator, System.Windows.Controls.PrintDialog pDialog = null)
        {

            if (paginator.PageCount == 0)
            {
                return null;
            }

            // Create memory stream.
            // The call to AddPackage is a temporary workaround for
            // a defect in the design of the XpsDocumentWriter class.
            xpsStream = new MemoryStream();

            //Create xps document from stream.
            package = PdfXps.Open(xpsStream, FileMode.Create, FileAccess.ReadWrite);

            // The static counter gives every package a new URI (data1.xps, data2.xps, and so on),
            // because PackageStore.AddPackage refuses a URI that is already registered.
            number++;
            string packageUriString = "memorystream://data" + number + ".xps";
            packageUri = new Uri(packageUriString);
            // Registration lets the XpsDocument resolve its parts through this URI. It lasts until
            // Close removes it.
            System.IO.Packaging.PackageStore.AddPackage(packageUri, package);

            Xps.XpsDocument xpsDoc = new Xps.XpsDocument(package, System.IO.Packaging.CompressionOption.Fast, packageUriString);

            // Write data into stream.
            XpsDocumentWriter xpsdw = Xps.XpsDocument.CreateXpsDocumentWriter(xpsDoc);
            if (pDialog == null)
            {
                xpsdw.Write(paginator);
            }
            else
            {
                xpsdw.Write(paginator, pDialog.PrintTicket);
            }

            // Return fixed document sequence.
            return xpsDoc.GetFixedDocumentSequence();
        }

        public void RestoreStyle()
        {
        }

        /// <summary>
        /// Does nothing when CreateStream never ran or found no pages, since both fields are then
        /// null.
        /// </summary>
        public void Close()
        {
            RestoreStyle();

            if (xpsStream != null)
            {
                xpsStream.Close();
                xpsStream.Dispose();
                xpsStream = null;
            }

            if (package != null)
            {
                System.IO.Packaging.PackageStore.RemovePackage(packageUri);
            }
        }

        /// <summary>
        /// Shared by all instances, so URIs stay distinct across helpers.
        /// </summary>
        static int number = 0;
    }
}
