/*
 * A document built from sections and laid out into pages. Callers set the slicer mode, the style,
 * the cutting to printer margins and a footer factory, add sections with an optional data context,
 * then create pages and prepare a copy for print or A4 pages.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.KDocumentMan;
using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.Stuff.Services.Documents
{
    public interface IKDocument : IBadanieContentModelView, IContentView
    {
        /* ----- ------------------- ----- */
        /* ----- Właściwości Ogólne ----- */
        SlicerMode PagesSlicerMode { get; set; }

        StyleResourcesType CurrentStyleType { get; set; }
        bool CutContentByPrinterAreaMargin { get; set; }
        Func<FrameworkElement> FooterCreator { get; set; }


        /* ----- ------------ ----- */
        /* ----- Właściwości ----- */
        KPageProperties PageProperties { get; }
        KSections Sections { get; }

        /// <summary>
        /// The three AddSekcje overloads take plain framework elements, a sequence of KSekcja, or
        /// one KSekcja; dataContext defaults to null in each of them.
        /// </summary>
        void AddSekcje(IEnumerable<FrameworkElement> sekcje, object dataContext = null);
        void AddSekcje(IEnumerable<KSekcja> sekcje, object dataContext = null, bool skipSetDataContextWhenContainer = false);
        void AddSekcje(KSekcja sekcja, object dataContext = null);
        /// <summary>
        /// forceCreate is false unless a caller passes it.
        /// </summary>
        void CreatePages(bool forceCreate = false);
        KPagesCopyForPrint PrepareForPrint();
        void Clear();
        List<FrameworkElement> GetPagesA4ForPrint_tmp();
        FrameworkElement GetViewControl();
    }
}
