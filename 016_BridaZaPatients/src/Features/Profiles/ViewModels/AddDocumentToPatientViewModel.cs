/*
 * Builds the patient's tree of creatable document types and, on each refresh, binds every
 * add/edit/link node to the patient id. A node is switched to Edit when the document manager finds
 * an existing document of its type, and to Add otherwise. The factory passed to the base
 * constructor supplies the DocumentAddEditLinkButtonAction. Pinned entries are saved and loaded
 * under one user-settings key.
 */
using System.Linq;
using Prism.Commands;
using Prism.Events;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.Features.Documents;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.Features.Trees.Abstracts;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Documents.Features.Documents.Actions;
using BridaZa.Documents.Features.Documents.ViewModels;

namespace BridaZa.Patients.Features.Profiles.ViewModels
{
    public class AddDocumentToPatientViewModel : PrimaryDocumentViewModel
    {
        public AddDocumentToPatientViewModel(IBridaZaWindow bridaZaWindow, IDockWindowWithInnerWindow dockWindow, int? patientId)
            : base(bridaZaWindow, dockWindow, "Patient", ActionCreate)
        {
            // Kept nullable here, but RefreshCommandsStatus casts it to int, so that cast throws
            // if the patient id is null.
            dataId = patientId;
        }

        private static IDocumentActionButtonActions ActionCreate(IDockWindowWithInnerWindow dockWindow, TreeDocumentViewModel tdvm)
        {
            return new DocumentAddEditLinkButtonAction(dockWindow, tdvm);
        }

        protected override void RefreshCommandsStatus()
        {

            foreach (var item in treeCollectionAll.Where(x => x is TreeDocumentTypeViewModel))
            {
                TreeDocumentTypeViewModel tvmitem = (TreeDocumentTypeViewModel)item;
                if (tvmitem.Actions is DocumentAddEditLinkButtonAction daction)
                {
                    // Overwriting instead of always adding keeps repeated refreshes from throwing
                    // on a duplicate "PatientId" key.
                    if (tvmitem.Data.SourcesId.ContainsKey("PatientId"))
                        tvmitem.Data.SourcesId["PatientId"] = (int)dataId;
                    else
                        tvmitem.Data.SourcesId.Add("PatientId", (int)dataId);

                    // Returns the id of the patient's existing document of this type, or null when
                    // there is none.
                    int? idDoc = bridaZaWindow.DocumentManager(dockWindow).FindDocumentsByUserAndType(dataId, tvmitem.DocumentType);
                    if (idDoc is int i)
                    {
                        // An existing document means only Edit is offered, and TargetId points the
                        // edit at that document.
                        tvmitem.IdDocument = i;
                        daction.AddAction.CanExecute = false;
                        daction.EditAction.CanExecute = true;
                        daction.LinkAction.CanExecute = false;
                        daction.PrintAction.CanExecute = false;

                        tvmitem.Data.TargetId = i;
                    }
                    else
                    {
                        // Clearing the id stops a document found on an earlier refresh from
                        // sticking to the node.
                        tvmitem.IdDocument = null;
                        daction.AddAction.CanExecute = true;
                        daction.EditAction.CanExecute = false;
                        daction.LinkAction.CanExecute = false;
                        daction.PrintAction.CanExecute = false;
                    }
                }
                else if (tvmitem.Actions is DocumentLinkButtonAction action)
                {
                    action.LinkAction.CanExecute = true;
                }
            }
        }
        protected override System.Collections.Generic.IEnumerable<DocumentType> GetDocument()
        {
            // Every document type except the TherapyProgram group is listed.
            return DocumentType.List.Where(x => x.Group != DocumentTypeGroup.TherapyProgram);
        }

        protected override void SavePinsList(string data)
        {
            // Uses the same key that LoadPinsList reads, so pins round-trip between sessions.
            bridaZaWindow.UserIdentity.Settings.SetValue("IsPinDocumentCreate", data, false);
        }
        protected override string LoadPinsList()
        {
            return bridaZaWindow.UserIdentity.Settings.GetValue<string>("IsPinDocumentCreate");
        }
    }
}
