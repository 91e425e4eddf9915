/*
 * Holds a list of already laid-out WPF elements and hands each one out as a page by index, for a
 * print dialog or an XPS writer. Callers add every page first and then pass the paginator on. The
 * page size starts as KPageProperties.PageSizeA4.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using DalbeBex.MVVM;
using BridaZa.MainContentGov.Badania;
using DalbeBex.Content.Documents;

namespace BridaZa.ElementySystemu.Drukowanie
{
    public class PrintDocumentPaginator : DocumentPaginator
    { // Class members.
        /// <summary>
        /// Pages in the order they were added. A page's position in this list is the page number
        /// that GetPage is asked for.
        /// </summary>
        List<FrameworkElement> _pages = new List<FrameworkElement>();
        private PrintCapabilities _capabilities;

        private Size _pageSize;

        // Constructor.
        public PrintDocumentPaginator() : base()
        {
            _pageSize = KPageProperties.PageSizeA4;
        }

        public void SetPageSize(PrintDialog pDialog)
        {
            if (pDialog == null)
            {
                _pageSize = KPageProperties.PageSizeA4;
                return;
            }

            // Reads the capabilities of the dialog's queue for its current ticket and keeps them
            // in _capabilities.
            _capabilities = pDialog.PrintQueue.GetPrintCapabilities(pDialog.PrintTicket);
            _pageSize = new Size(_capabilities.PageImageableArea.ExtentWidth, _capabilities.PageImageableArea.ExtentHeight);
            _pageSize = KPageProperties.PageSizeA4;
        }

        // Add-a-page method.
        public void AddPage(FrameworkElement page)
        {
            _pages.Add(page);
        }

        // Get-page method.
        public override DocumentPage GetPage(int pageNumber)
        {
            // pageNumber is zero-based. A value outside 0..PageCount-1 makes the list indexer
            // throw ArgumentOutOfRangeException.
            return new DocumentPage(_pages[pageNumber]);
        }

        // Page size-related members.
        public override Size PageSize
        {
            get
            {
                return _pageSize;
            }
            // The size changes only through the constructor or SetPageSize; assigning it throws.
            set { throw new NotSupportedException(); }
        }
        /// <summary>
        /// Every page exists before printing starts, so the count is final at once.
        /// </summary>
        public override bool IsPageCountValid { get { return true; } }
        public override int PageCount { get { return _pages.Count; } }

        // Provide Source information, if desired. 
        public override IDocumentPaginatorSource Source
        {
            get { return null; }
        }
    }
}
