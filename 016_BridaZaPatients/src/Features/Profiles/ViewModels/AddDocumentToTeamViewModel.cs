/*
 * Shows the document types that can be created in the employee tree for one team, and keeps each
 * type's buttons in line with whether the team already has that document. The base view model is
 * built with the "Team" key and with ActionCreate as the factory for each type's buttons.
 * RefreshCommandsStatus then looks up the existing document for each type and switches between add
 * and edit. Pinned types are saved and loaded as one string in a user setting.
 */
using System.Collections.Generic;
using System.Linq;
using DalbeBex.Collections.Trees;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.Features.Documents.ViewModels;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.Features.Trees.Abstracts;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Patients.Features.Profiles.ViewModels
{
    // ViewModel с реализацией создания документов в папку "Создать в папке 'Бригады'", привязанных к бригаде.
    public class AddDocumentToTeamViewModel : PrimaryDocumentViewModel
    {
        public AddDocumentToTeamViewModel(IBridaZaWindow bridaZaWindow, IDockWindowWithInnerWindow dockWindow, int? patientId) :
            base(bridaZaWindow, dockWindow, "Team", ActionCreate)
        {
            // The id parameter is kept as the team id that RefreshCommandsStatus writes into each
            // document's sources.
            dataId = patientId;
        }

        private static IDocumentActionButtonActions ActionCreate(IDockWindowWithInnerWindow dockWindow, TreeDocumentViewModel tdvm)
        {
            return new Documents.Features.Documents.Actions.DocumentAddEditLinkButtonAction(dockWindow, tdvm);
        }

        protected override void RefreshCommandsStatus()
        {
            // Only document-type nodes carry actions; other tree nodes are skipped.
            var items = treeCollectionAll.Where(x => x is TreeDocumentTypeViewModel);
            foreach (var t in items)
            {
                var model = (TreeDocumentTypeViewModel)t;
                if (model.Actions is Documents.Features.Documents.Actions.DocumentAddEditLinkButtonAction action)
                {
                    // Throws if dataId is null; a refresh sets the team id again.
                    model.Data.SourcesId["EmployeeTeamId"] = dataId.Value;
                    // If an id is found, the team already has this document: only Edit stays
                    // enabled and the document becomes the target. If none is found, only Add is
                    // enabled. Link and Print are disabled in both cases.
                    var ret = bridaZaWindow.DocumentManager(dockWindow).FindDocumentsByUserAndType(dataId, model.DocumentType);
                    if (ret.HasValue)
                    {
                        model.IdDocument = ret.Value;
                        action.AddAction.CanExecute = false;
                        action.EditAction.CanExecute = true;
                        action.LinkAction.CanExecute = false;
                        action.PrintAction.CanExecute = false;
                        model.Data.TargetId = ret.Value;
                    }
                    else
                    {
                        model.IdDocument = null;
                        action.AddAction.CanExecute = true;
                        action.EditAction.CanExecute = false;
                        action.LinkAction.CanExecute = false;
                        action.PrintAction.CanExecute = false;
                    }
                }
                else if (model.Actions is Documents.Features.Documents.Actions.DocumentLinkButtonAction action2)
                {
                    // Link-only buttons are always enabled, whatever the team.
                    action2.LinkAction.CanExecute = true;
                }
            }
        }

        protected override IEnumerable<Stuff.General.Documents.DocumentType> GetDocument()
        {
            // Only types flagged for creation in the employee tree are offered.
            return Stuff.General.Documents.DocumentType.List.Where(x => x.CanCreateInEmployeeTree);
        }

        protected override void SavePinsList(string data)
        {
            // Save and load use the same setting key, so the string saved here is what
            // LoadPinsList returns later.
            bridaZaWindow.UserIdentity.Settings.SetValue("IsPinDocumentCreate", data, false);
        }

        protected override string LoadPinsList()
        {
            return bridaZaWindow.UserIdentity.Settings.GetValue<string>("IsPinDocumentCreate");
        }
    }
}
