using System;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using KDocuments.BridaZa.Schema.DocumentElements;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.Features.Trees
{
    /// <summary>
    /// One card of a study in a tree of blank cards: the card's code (the study's PreparePrintCard
    /// builds the card from it) and, for a card per age group, the age.
    /// </summary>
    public class TreeDocumentTypeDocumentViewModel : TreeDocumentTypeViewModel
    {
        public string CardCode { get; }
        public Age Age { get; }

        public TreeDocumentTypeDocumentViewModel(IDockWindowWithInnerWindow dockWindow, ITreeDataBase parent,
            Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, DocumentType documentType,
            string cardCode, string title, string description = null)
            : base(dockWindow, parent, actions, documentType, title, description)
        {
            CardCode = cardCode;
        }

        public TreeDocumentTypeDocumentViewModel(IDockWindowWithInnerWindow dockWindow, ITreeDataBase parent,
            Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, DocumentType documentType,
            Age age, string cardCode, string title, string description)
            : this(dockWindow, parent, actions, documentType, cardCode, title, description)
        {
            Age = age;
        }
    }
}
