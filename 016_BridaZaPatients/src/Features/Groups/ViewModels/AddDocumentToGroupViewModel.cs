/*
 * Builds the document panel for one patient group. It offers only the document types that can be
 * created in the employee tree, and it switches each type's Add and Edit commands depending on
 * whether the group already has a document of that type. ActionCreate goes to the base constructor
 * as the factory for button actions, and RefreshCommandsStatus later checks for the action type it
 * produces. Pinned entries are saved to, and loaded from, a single user-settings key.
 */
using System.Collections.Generic;
using System.Linq;
using DalbeBex.Collections.Trees;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.Features.Documents.Actions;
using BridaZa.Documents.Features.Documents.ViewModels;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.Features.Trees.Abstracts;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Patients.Features.Groups.ViewModels
{
    public class AddDocumentToGroupViewModel : PrimaryDocumentViewModel
    {
        /// <summary>
        /// The group id is stored in dataId and may be null here, but RefreshCommandsStatus
        /// requires it to have a value.
        /// </summary>
        public AddDocumentToGroupViewModel(IBridaZaWindow bridaZaWindow, IDockWindowWithInnerWindow dockWindow, int? patientGroupId ) : base(bridaZaWindow, dockWindow, "PatientGroup", ActionCreate)
        {
            dataId = patientGroupId;
        }

        private static IDocumentActionButtonActions ActionCreate(IDockWindowWithInnerWindow dockWindow, TreeDocumentViewModel tdvm)
        {
            return new DocumentAddEditLinkButtonAction(dockWindow, tdvm);
        }

        protected override void RefreshCommandsStatus()
        {
            // Only document-type nodes are visited, and nodes whose actions are neither of the two
            // handled kinds are left as they are.
            foreach ( ITreeDataBase t in treeCollectionAll.Where( x => x is TreeDocumentTypeViewModel) )
            {
                TreeDocumentTypeViewModel model = (TreeDocumentTypeViewModel)t;
                if ( model.Actions is DocumentAddEditLinkButtonAction action )
                {
                    // Throws when dataId is null, so this screen needs a saved group id; a
                    // refresh sets the group id again.
                    model.Data.SourcesId["PatientGroupId"] = dataId.Value;
                    // Looks up this group's document of the node's type and gets its id, or null
                    // if the group has none.
                    int? documentId = bridaZaWindow.DocumentManager(dockWindow).FindDocumentsByUserAndType(dataId, model.DocumentType);
                    // Example: if the group already holds a document of this type with id 12, the
                    // node takes id 12, only Edit is enabled and TargetId becomes 12. Otherwise
                    // only Add is enabled. Link and Print stay disabled in both branches.
                    if (documentId != null)
                    {
                        int id = (int)documentId;
                        model.IdDocument = id;
                        action.AddAction.CanExecute = false;
                        action.EditAction.CanExecute = true;
                        action.LinkAction.CanExecute = false;
                        action.PrintAction.CanExecute = false;
                        model.Data.TargetId = id;
                    }
                    else
                    {
                        // Clearing IdDocument stops a node from keeping an id that the lookup no
                        // longer returns, though TargetId keeps its earlier value.
                        model.IdDocument = null;
                        action.AddAction.CanExecute = true;
                        action.EditAction.CanExecute = false;
                        action.LinkAction.CanExecute = false;
                        action.PrintAction.CanExecute = false;
                    }

                }
                else if (model.Actions is DocumentLinkButtonAction action2)
                {
                    // Plain link nodes always have Link enabled on every refresh.
                    action2.LinkAction.CanExecute = true;
                }

            }
        }

        protected override IEnumerable<DocumentType> GetDocument()
        {
            return DocumentType.List.Where(x => x.CanCreateInEmployeeTree);
        }

        protected override void SavePinsList(string data)
        {
            bridaZaWindow.UserIdentity.Settings.SetValue("IsPinDocumentCreate", data, false);
        }

        /// <summary>
        /// Reads the same settings key that SavePinsList writes, so pins persist per user.
        /// </summary>
        protected override string LoadPinsList()
        {
            return bridaZaWindow.UserIdentity.Settings.GetValue<string>("IsPinDocumentCreate");
        }
    }
}
