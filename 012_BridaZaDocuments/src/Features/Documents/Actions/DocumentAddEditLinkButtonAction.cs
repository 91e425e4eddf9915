using System.Collections.Generic;
using System.Linq;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.Features.Trees.Abstracts;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using Prism.Commands;

namespace BridaZa.Documents.Features.Documents.Actions
{
    /// <summary>
    /// The buttons of a document type in a tree, run through the window's document factory: add a
    /// new document for the tree's element, edit the one it has, link it, print the blank card.
    /// </summary>
    public class DocumentAddEditLinkButtonAction : IDocumentActionButtonActions
    {
        private readonly IDockWindowWithInnerWindow dockWindow;
        private readonly TreeDocumentViewModel node;

        public DocumentAction AddAction { get; }
        public DocumentAction EditAction { get; }
        public DocumentAction LinkAction { get; }
        public DocumentAction PrintAction { get; }
        public IEnumerable<DocumentAction> Buttons => new[] { AddAction, EditAction, LinkAction, PrintAction };
        /// <summary>The first button that is on: edit, add, print, link.</summary>
        public DelegateCommand DefaultCommand { get; }

        public DocumentAddEditLinkButtonAction(IDockWindowWithInnerWindow dockWindow, TreeDocumentViewModel node)
        {
            this.dockWindow = dockWindow;
            this.node = node;
            AddAction = new DocumentAction(DocumentActionButtonType.Create, () => Open(DocumentOpenMode.New, -1));
            EditAction = new DocumentAction(DocumentActionButtonType.Edit, () => Open(DocumentOpenMode.Edit, null));
            LinkAction = new DocumentAction(DocumentActionButtonType.Link, () => Open(DocumentOpenMode.Edit, null));
            PrintAction = new DocumentAction(DocumentActionButtonType.Print, Print);
            DefaultCommand = new DelegateCommand(() => new[] { EditAction, AddAction, PrintAction, LinkAction }.FirstOrDefault(x => x.CanExecute)?.Command.Execute());
        }

        private IDocumentFactory Factory => ((IBridaZaWindow)dockWindow.GetWindow()).DocumentManager(dockWindow);

        /// <summary>A new document (target -1) or the node's stored one (the target its tree set).</summary>
        private void Open(DocumentOpenMode mode, int? targetId)
        {
            if (!(node is TreeDocumentTypeViewModel type))
                return;
            if (targetId.HasValue)
                type.Data.TargetId = targetId.Value;
            Factory.OpenDocument(mode, type.Data);
        }

        /// <summary>
        /// A blank card: a new study of the card's type is opened and shows the card its study builds
        /// for printing (PreparePrintCard), which is printed without its data once it is laid out.
        /// </summary>
        private void Print()
        {
            if (!(node is TreeDocumentTypeViewModel type))
                return;
            type.Data.TargetId = -1;
            Factory.OpenDocument(DocumentOpenMode.New, type.Data, badanie =>
            {
                if (badanie is BadanieViewModel study && study.PreparePrintCard(type) is KartaBadania card)
                {
                    // The blank card gets its rows, as the study's own cards have them, for its document to bind.
                    card.CreateDBData();
                    study.ShowKartaBadania(card);
                    // A card that refuses to show alone (an OS card with no OW card) still lays out its document, as the study's print does.
                    if (card.Dokument == null)
                        card.PrepareDocument();
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DalbeBex.Content.Documents.KDocumentMan.KPaginator.DISPATCHERPRIORITY_FOR_PDF_PRINTING,
                        new System.Action(() => { if (card.Dokument != null) new BridaZa.ElementySystemu.Drukowanie.PrintHelper().PrintClearDocument(card.Dokument); }));
                }
            });
        }
    }
}
