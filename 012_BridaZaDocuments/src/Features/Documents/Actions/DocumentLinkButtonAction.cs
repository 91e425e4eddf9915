/*
 * Gives a document type that is only linked one Link button, whose command (also the default
 * command) asks the window's document factory to open the node's document in edit mode; the button
 * stays off until its tree sets CanExecute.
 */
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.Features.Trees.Abstracts;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using Prism.Commands;

namespace BridaZa.Documents.Features.Documents.Actions
{
    /// <summary>A document type that is only linked: its one button opens the node's document for the link.</summary>
    public class DocumentLinkButtonAction : IDocumentActionButtonActions
    {
        public DocumentAction LinkAction { get; }
        public DelegateCommand DefaultCommand => LinkAction.Command;

        public DocumentLinkButtonAction(IDockWindowWithInnerWindow dockWindow, TreeDocumentViewModel node)
        {
            LinkAction = new DocumentAction(DocumentActionButtonType.Link, () =>
            {
                // A node that is not a document type opens nothing; the factory is looked up at
                // each click, from the dock window's current window.
                if (node is TreeDocumentTypeViewModel type)
                    ((IBridaZaWindow)dockWindow.GetWindow()).DocumentManager(dockWindow).OpenDocument(DocumentOpenMode.Edit, type.Data);
            });
        }
    }
}
