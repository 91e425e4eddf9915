using System;
using DalbeBex.Collections.Trees;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.Features.Trees.Abstracts
{
    /// <summary>
    /// A node of a document tree (adding or printing documents) with the buttons the tree's
    /// action creator gives it for the window the tree is in.
    /// </summary>
    public abstract class TreeDocumentViewModel : TreeDataPinGroup
    {
        public IDockWindowWithInnerWindow DockWindow { get; }
        public IDocumentActionButtonActions Actions { get; }

        protected TreeDocumentViewModel(IDockWindowWithInnerWindow dockWindow, ITreeDataBase parent,
            Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, string title, string description)
            : base(parent, title, description)
        {
            DockWindow = dockWindow;
            Actions = actions?.Invoke(dockWindow, this);
        }
    }
}
