using System;
using System.ComponentModel;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.Documents.Features.Trees
{
    /// <summary>
    /// A node of the tree of document types: a document type (or one card of it) that the user can
    /// add, open or print blank, with the actions of its button.
    /// </summary>
    public class TreeDocumentTypeViewModel : ITreeDataBase
    {
        public TreeDocumentTypeViewModel(IDockWindowWithInnerWindow dockWindow, ITreeDataBase parent,
            Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, DocumentType documentType, string title, string description)
        {
            DockWindow = dockWindow;
            Parent = parent;
            DocumentType = documentType;
            Title = title;
            Description = description;
            Actions = actions?.Invoke(dockWindow, this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string Id => (Parent?.Id ?? "") + "/" + DocumentType?.Code + "/" + Title;
        public ITreeDataBase Parent { get; }
        public string Title { get; }
        public string Description { get; }
        public DocumentType DocumentType { get; }
        public IDockWindowWithInnerWindow DockWindow { get; }
        public IDocumentActionButtonActions Actions { get; }

        public T FindParent<T>() where T : ITreeDataBase
        {
            for (var node = Parent; node != null; node = node.Parent)
                if (node is T found)
                    return found;
            return default;
        }

        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
