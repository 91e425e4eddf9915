using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common;
using DalbeBex.Content.Documents;

namespace BridaZa.Documents.General
{
    /// <summary>
    /// The program's paged document (DalbeBex's KDocument) shown as a card's content and printed.
    /// Made without metadata it has an empty id and the given orientation.
    /// </summary>
    public class KDokument : KDocument, IKDocument
    {
        public const string DEFINICJE_STYLE_DEFAULT_PATH = "pack://application:,,,/BridaZa;component/Resources/Style/Default/";
        public static readonly Size PageSizeA4 = KPageProperties.PageSizeA4;

        public KDokument(IDocumentMetadata docMetadata) : base(docMetadata)
        {
            StyleDefinition = new StyleResources(DEFINICJE_STYLE_DEFAULT_PATH);
        }

        public KDokument(IDocumentMetadata docMetadata, KPageProperties pageProperties) : base(docMetadata, pageProperties)
        {
            StyleDefinition = new StyleResources(DEFINICJE_STYLE_DEFAULT_PATH);
        }

        public KDokument(Orientation orientation = Orientation.Vertical) : this(new Metadata(orientation))
        {
        }

        /// <summary>
        /// Metadata of a document that has none of its own.
        /// </summary>
        private sealed class Metadata : IDocumentMetadata
        {
            public Metadata(Orientation orientation) { Orientation = orientation; }

            public event PropertyChangedEventHandler PropertyChanged;
            public string DocumentFullId => "";
            public Orientation Orientation { get; }
            public Thickness Margin => KPageProperties.DefaultPageMargin;
        }
    }

    /// <summary>
    /// A document whose sections take its metadata (usually the card) as their data context.
    /// </summary>
    public class KDokumentWithAutoDataContext : KDokument
    {
        public KDokumentWithAutoDataContext(IDocumentMetadata docMetadata) : base(docMetadata)
        {
            SectionBoxDataContext = docMetadata;
        }

        public KDokumentWithAutoDataContext(IDocumentMetadata docMetadata, KPageProperties pageProperties) : base(docMetadata, pageProperties)
        {
            SectionBoxDataContext = docMetadata;
        }
    }
}
