/*
 * Passes fixed card values to the general card node, so a tree needs only the study's document
 * type to place this card.
 */
using System;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.Features.Trees
{
    /// <summary>The interview card (code "W") of a study in a tree of blank cards.</summary>
    public class TreeDocumentTypeDocumentKartaWywiadViewModel : TreeDocumentTypeDocumentViewModel
    {
        /// <summary>
        /// The title is the type's name with "-W" appended (a type named "B" gives "B-W"), and the
        /// description is a fixed text.
        /// </summary>
        public TreeDocumentTypeDocumentKartaWywiadViewModel(IDockWindowWithInnerWindow dockWindow, ITreeDataBase parent,
            Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, DocumentType documentType)
            : base(dockWindow, parent, actions, documentType, "W", $"{documentType.Name}-W", "Karta wywiadu")
        {
        }
    }
}
