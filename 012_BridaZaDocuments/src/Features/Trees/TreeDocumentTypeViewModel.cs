using System;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.Features.Trees.Abstracts;
using BridaZa.Documents.Features.Trees.Metadatas;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.Features.Trees
{
    /// <summary>
    /// A document type in a tree: what a new document of it is created for (Data: the target id,
    /// -1 for a new one, and the ids of the patient, group, team it belongs to) and the stored
    /// document of this type the window's element already has (IdDocument, null: none).
    /// </summary>
    public class TreeDocumentTypeViewModel : TreeDocumentViewModel
    {
        private int? idDocument;

        public DocumentType DocumentType { get; }
        public IMetadataToDocument Data { get; }
        public int? IdDocument { get => idDocument; set => SetProperty(ref idDocument, value); }

        public TreeDocumentTypeViewModel(IDockWindowWithInnerWindow dockWindow, ITreeDataBase parent,
            Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, DocumentType documentType,
            string title = null, string description = null)
            : base(dockWindow, parent, actions, title ?? documentType.Name, description)
        {
            DocumentType = documentType;
            Data = new PatientDocumentMetadata(documentType, -1);
        }
    }
}
