using System.Collections.Generic;
using System.Linq;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.Features.Documents.Actions;
using BridaZa.Documents.Features.Documents.ViewModels;
using BridaZa.Documents.Features.Trees;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;

namespace BridaZa.Authentication.Features.Employees.ViewModels
{
    /// <summary>
    /// The documents tab of an employee window: the blank cards of every study, as the window's
    /// document factory lists them under each study type, each with its print button.
    /// </summary>
    public class PrintEmptyDocumentViewModel : PrimaryDocumentViewModel
    {
        public int IdEmployee { get; }

        public PrintEmptyDocumentViewModel(IBridaZaWindow bridaZaWindow, IDockWindowWithInnerWindow dockWindow, int idEmployee)
            : base(bridaZaWindow, dockWindow, "PrintEmpty", (window, node) => new DocumentAddEditLinkButtonAction(window, node))
        {
            IdEmployee = idEmployee;
            dataId = idEmployee;
        }

        protected override IEnumerable<DocumentType> GetDocument()
        {
            return DocumentType.List.Where(x => x.Group == DocumentTypeGroup.Badanie);
        }

        /// <summary>The study's blank cards (the factory adds them to this tree).</summary>
        protected override void FillDocuments(TreeDocumentTypeViewModel node)
        {
            bridaZaWindow.DocumentManager(dockWindow).GetDocuments(node.DocumentType, this, node, Actions).ToList();
        }

        /// <summary>Only a card prints; nothing here is added, edited or linked.</summary>
        protected override void RefreshCommandsStatus()
        {
            foreach (var node in treeCollectionAll.OfType<TreeDocumentTypeViewModel>())
                if (node.Actions is DocumentAddEditLinkButtonAction action)
                {
                    action.AddAction.CanExecute = false;
                    action.EditAction.CanExecute = false;
                    action.LinkAction.CanExecute = false;
                    action.PrintAction.CanExecute = node is TreeDocumentTypeDocumentViewModel;
                }
        }

        protected override void SavePinsList(string data)
        {
            bridaZaWindow.UserIdentity.Settings.SetValue("IsPinDocumentPrint", data, false);
        }

        protected override string LoadPinsList()
        {
            return bridaZaWindow.UserIdentity.Settings.GetValue<string>("IsPinDocumentPrint");
        }
    }
}
