/*
 * Builds tree entries for documents of one type, each given action buttons through the
 * actionCreator callback. It also opens documents in a DocumentOpenMode, from metadata or by
 * Badanie id, and finds a document id by user and type.
 */
using System.Collections.Generic;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.Stuff.Services.Documents
{
    public interface IDocumentFactory
    {
        IEnumerable<ITreeDataBase> GetDocuments(DocumentType docType, ITreeRootManager manager, ITreeDataBase parent,
            System.Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actionCreator);
        void OpenDocument(DocumentOpenMode openMode, IMetadataToDocument data);
        void OpenDocument(DocumentOpenMode OpenMode, int idBadania);
        /// <summary>
        /// A call with only a mode and metadata binds to the two-parameter overload above, since C#
        /// prefers a candidate that needs no default arguments.
        /// </summary>
        void OpenDocument(DocumentOpenMode openMode, IMetadataToDocument metadata, System.Action<IBadanieViewModel> afterOpenAction = null, IBadanieViewModel parentBadanieViewModel = null);
        int? FindDocumentsByUserAndType(long? id, DocumentType documentType);
    }
}
