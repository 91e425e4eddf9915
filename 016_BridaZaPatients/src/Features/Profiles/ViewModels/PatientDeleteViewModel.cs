/*
 * Shows a delete confirmation for the patient currently selected in the controller's list and
 * requires a non-empty reason before deleting. The constructor registers the reason rule, builds
 * the confirmation text from the selected document's description, and puts Delete and Cancel
 * buttons in the bottom menu bar. On Delete it revalidates, asks the session service for the
 * document's lock status, and for an accepted status deletes through the patients table adapter,
 * logs the activity, unblocks the document and reports back through the controller's Response.
 * Other statuses and exceptions are reported to the controller as a message or an error instead.
 */
using BridaZa.Patients.Controllers.Interface;
using BridaZa.Patients.Features.PatientList.ViewModels;
using BridaZa.Patients.Resource.Language;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.Services.Session;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.MVVM.Validator;
using DalbeBex.Resources.Lang.TextDict;
using Prism.Commands;
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Input;
using BridaZa.Stuff.Services.Primitive;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Services.Activity;
using BridaZa.Database;

namespace BridaZa.Patients.Features.Profiles.ViewModels
{
    public class PatientDeleteViewModel : ValidationBindableBase, IControlContent
    {
        private readonly IDockWindowPatientController dockWindowController;
        private ICommand deleteCommand;
        /// <summary>
        /// No top bar is shown; only the bottom bar carries buttons.
        /// </summary>
        public MenuBarModelView? TopMenuBar => null;
        public MenuBarModelView BottomMenuBar { get; } = new MenuBarModelView(Dock.Bottom);
        public string Title => LanguageDict.GetText(PrefixResources.LANGUAGE_PREFIX + "Title");

        private string info;
        public string Info
        {
            get => info;
            set => SetProperty(ref info, value);
        }

        private string reason;
        public string ReasonForDelete
        {
            get => reason;
            set => SetProperty(ref reason, value);
        }

        public ICommand DeleteCommand
        {
            get => deleteCommand;
            set => SetProperty(ref deleteCommand, value);
        }

        /// <summary>
        /// Explicit implementation hands the patient controller to IControlContent as a plain
        /// dock-window controller.
        /// </summary>
        IDockWindowController IControlContent.Controller => dockWindowController;

        public PatientDeleteViewModel(IDockWindowPatientController dockWindowControler)
        {
            dockWindowController = dockWindowControler;

            // The required-not-empty rule on ReasonForDelete is what makes HasErrors true while no
            // reason is entered, which blocks deletion through CanDeleteExecute.
            Validator.AddRuleRequistNotEmpty(() => ReasonForDelete, PrefixResources.LANGUAGE_PREFIX_DELETE);

            // A document must already be selected when this view model is built; a null selection
            // throws here.
            Info = LanguageDict.GetText(PrefixResources.LANGUAGE_PREFIX_DELETE + "ConfirmDelete", dockWindowControler.PatientsListViewModel.CurrentSelectDocument!.Description!);
            DeleteCommand = new DelegateCommand(DeleteExecute, CanDeleteExecute);


            BottomMenuBar.AddItem(new ButtonItem
            {
                Command = DeleteCommand,
                Text = LanguageDict.GetText(PrefixResources.LANGUAGE_PREFIX_DELETE + "Delete"),
            });
            // Cancel reuses the controller's own command, so closing behaviour is decided there.
            BottomMenuBar.AddItem(new ButtonItem
            {
                Command = dockWindowControler.CancelCommand,
                Text = LanguageDict.GetText(PrefixResources.LANGUAGE_PREFIX_DELETE + "Cancel"),
            });
        }

        private void DeleteExecute()
        {
            // Validating everything first catches an empty reason even when the user never touched
            // the field.
            Validator.ValidateAll();
            var document = dockWindowController.PatientsListViewModel.CurrentSelectDocument;
            // A failed validation, a missing selection or an id below zero ends the method
            // silently, with no response sent.
            if (CanDeleteExecute() && document is not null && document.Id >= 0)
            {
                // The cast requires the controller to also implement
                // IDockWindowProviderController; if it does not, the InvalidCastException is
                // raised outside the try block.
                var controller = (IDockWindowProviderController)dockWindowController;
                var status = controller.SessionService.CheckDocumentAndBlockIt(dockWindowController.PatientsListViewModel.CurrentSelectDocument!.Id, PrefixResources.TABLE_NAME, false)!;
                try
                {
                    switch (status.Status)
                    {
                        // Deletion goes ahead only when the status is Ok or LockedByMyAppAddress;
                        // every other status falls to the default branch.
                        case SessionDataStatusEnum.Ok:
                        case SessionDataStatusEnum.LockedByMyAppAddress:
                            // The database connection is disposed before the document is unblocked
                            // and the response is sent.
                            using (var databaseIn = dockWindowController.DatabaseProvider.DatabaseUseFactory.Use())
                            {
                                Database.Patients.GetPacjenciTableAdapter(databaseIn).DeletePatient(true, reason, dockWindowController.PatientsListViewModel.CurrentSelectDocument.Id);
                                controller.SessionService.Activity.LogActivity(EnumActivity.PatientDeleted, dockWindowController.PatientsListViewModel.CurrentSelectDocument.Id);
                            }
                            // Reached only after the delete and the activity log both succeed; an
                            // exception in either jumps to the catch block and skips this call.
                            controller.SessionService.UnBlockStudy(document.Id, PrefixResources.TABLE_NAME);
                            dockWindowController.Response("message", LanguageDict.GetText(PrefixResources.LANGUAGE_PREFIX_DELETE + "PatientIsDeleted"));
                            break;
                        default:
                            // The status builds its own message around a "PatientInfo" text that
                            // holds the description, or an empty string when the description is
                            // null.
                            var message = status.GetMessage(LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, "PatientInfo", document.Description ?? string.Empty));
                            dockWindowController.Response("message", message);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is written to the log file, then passed as the object of an
                    // "ERROR" response.
                    DalbeBex.Diagnostic.LogFile.Report(TraceEventType.Error, ex);
                    dockWindowController.Response("ERROR", ex);
                }
            }
        }

        /// <summary>
        /// Delete is allowed exactly when the validator reports no errors.
        /// </summary>
        private bool CanDeleteExecute()
        {
            return !HasErrors;
        }
    }
}
