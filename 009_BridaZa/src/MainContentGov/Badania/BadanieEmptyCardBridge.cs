using System;
using System.Collections.Generic;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.MainContentGov.Badania
{
    /// <summary>
    /// The empty cards of a document type for printing (the document factory's GetDocuments): the study class
    /// of the type's current version lists them as tree nodes, each added to the tree's manager. A type whose
    /// study prints no empty cards gives none.
    /// </summary>
    public class BadanieEmptyCardBridge
    {
        public IEnumerable<ITreeDataBase> FillCards(IDockWindowWithInnerWindow dockWindow,
            Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions,
            DocumentType docType, ITreeRootManager manager, ITreeDataBase parent)
        {
            if (docType == DocumentType.KORP)
                return BridaZa.DataGov.BadanieKORP.FillCardForEmptyPrint(dockWindow, actions, manager, parent);
            if (docType == DocumentType.KOZE)
                return BridaZa.Documents.Studies.StudyKOZE.BadanieKOZE.FillCardForEmptyPrint(dockWindow, actions, manager, parent);
            if (docType == DocumentType.KOJR)
                return BridaZa.Documents.Studies.StudyKOJR.BadanieKOJR.FillCardForEmptyPrint(dockWindow, actions, manager, parent);
            if (docType == DocumentType.KOJD_AFA)
                return BridaZa.DataGov.BadanieKOJD.FillCardForEmptyPrint(dockWindow, actions, manager, parent);
            return new List<ITreeDataBase>();
        }
    }
}
