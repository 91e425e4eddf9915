using System;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.Documents.Features.Trees
{
    /// <summary>
    /// A node of one card of a study type, which the study prints blank (PreparePrintCard reads
    /// its card code).
    /// </summary>
    public class TreeDocumentTypeDocumentViewModel : TreeDocumentTypeViewModel
    {
        public TreeDocumentTypeDocumentViewModel(IDockWindowWithInnerWindow dockWindow, ITreeDataBase parent,
            Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, DocumentType documentType,
            string cardCode, string title, string description = null)
            : base(dockWindow, parent, actions, documentType, title, description)
        {
            CardCode = cardCode;
        }

        public string CardCode { get; }
    }
}
