using System;
using System.Collections.Generic;
using System.Linq;
using DalbeBex.Collections.Trees;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.Features.Trees.Abstracts;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.Features.Documents.ViewModels
{
    /// <summary>
    /// The documents tab of a patient's, group's, team's or employee's window: a tree of the
    /// document types the window's element may have (GetDocument), grouped by kind, each type with
    /// the buttons the action creator gives it; the subclass turns them on (RefreshCommandsStatus)
    /// and keeps the user's pins.
    /// </summary>
    public abstract class PrimaryDocumentViewModel : TreeRootManager, IBookmark, IControlCommand
    {
        protected readonly IBridaZaWindow bridaZaWindow;
        protected readonly IDockWindowWithInnerWindow dockWindow;
        private readonly Func<IDockWindowWithInnerWindow, TreeDocumentViewModel, IDocumentActionButtonActions> actionCreate;
        /// <summary>Id of the window's element (patient, group, team, employee); negative: not stored yet.</summary>
        protected int? dataId;

        public string Title { get; }
        public string Description { get; }
        public bool BookmarkIsActive => dataId >= 0;

        protected PrimaryDocumentViewModel(IBridaZaWindow bridaZaWindow, IDockWindowWithInnerWindow dockWindow, string name,
            Func<IDockWindowWithInnerWindow, TreeDocumentViewModel, IDocumentActionButtonActions> actionCreate)
        {
            this.bridaZaWindow = bridaZaWindow;
            this.dockWindow = dockWindow;
            this.actionCreate = actionCreate;
            Title = LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_TREE, name + ".Title");
            Description = LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_TREE, name + ".Description");
            keysForPins = LoadPinsList();
            FillTree();
            // An element saved in its window (a new patient, group, team) gives the tree its id.
            if (dockWindow is IDockWindowControllerWithListOfDocument element && element is System.ComponentModel.INotifyPropertyChanged notify)
                notify.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(element.IdData)) RefreshData(); };
        }

        /// <summary>
        /// The buttons follow the window's element and the documents it has now (shown again, or
        /// the element just saved).
        /// </summary>
        public void RefreshData()
        {
            if (dockWindow is IDockWindowControllerWithListOfDocument element)
                dataId = element.IdData;
            RaisePropertyChanged(nameof(BookmarkIsActive));
            ApplyFilter();
        }

        /// <summary>The document types the window's element may have.</summary>
        protected abstract IEnumerable<DocumentType> GetDocument();

        /// <summary>The action creator for the nodes the document factory builds (cards of a study).</summary>
        protected Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> Actions =>
            (window, node) => actionCreate(window, (TreeDocumentViewModel)node);

        /// <summary>One group per kind of documents, one node per type under it.</summary>
        private void FillTree()
        {
            foreach (var group in GetDocument().GroupBy(x => x.Group))
            {
                var groupNode = AddTreeData(new TreeDocumentTypeCardGroupType(null,
                    LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_TREE, "Group." + group.Key), null));
                foreach (var type in group)
                    FillDocuments((TreeDocumentTypeViewModel)AddTreeData(new TreeDocumentTypeViewModel(dockWindow, groupNode, Actions, type)));
            }
        }

        /// <summary>Nodes under a document type (the blank cards of a study); none by default.</summary>
        protected virtual void FillDocuments(TreeDocumentTypeViewModel node) { }
    }
}
