/*
 * Drives the profile bookmark of one patient on top of DWPatientController: it reads the
 * controller's IdData and IsReadOnly, and it updates IdData after a save. LoadData either builds
 * an empty patient for a negative id or fetches the record through PatientRepository. Every
 * assignment to Patient rehooks change tracking, starts contact validation and clears the edit
 * flag, and edits of the patient or of the five contact wrappers set that flag and raise
 * DataChangesChanged. SaveData stops on validation errors and sends a new patient through a
 * name-and-PESEL duplicate check, which may restore a deleted record instead. Otherwise it stores
 * the data and takes back the saved copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Extensions;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Repositories.Enums;
using BridaZa.Database.Schemas.Transfers.Contacts;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Patients.Controllers;
using BridaZa.Patients.Resource.Language;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Activity;
using Prism.Mvvm;

namespace BridaZa.Patients.Features.Profiles.ViewModels
{
    /// <summary>
    /// Profile bookmark of one patient: loads the patient through the patient repository, keeps
    /// the contact data wrappers and saves, checking a new patient against the stored ones by
    /// name and PESEL first.
    /// </summary>
    public class PatientProfileVM : BindableBase, IControlContent, IBookmark, IControlDataLoadSave
    {
        /// <summary>
        /// Shared with the window: the source of the id, the read-only state, the request factory
        /// and the message box.
        /// </summary>
        private readonly DWPatientController controller;
        private PatientData patient;
        /// <summary>
        /// A new bookmark starts active.
        /// </summary>
        private bool isActive = true;
        /// <summary>
        /// Set by any edit heard in Data_PropertyChanged and cleared only when a new Patient is
        /// assigned.
        /// </summary>
        private bool hasDataChanges;

        public event IControlDataLoadSave.DataChangesChangedHandler DataChangesChanged;

        public PatientData Patient
        {
            get => patient;
            private set
            {
                // The copy being edited checks its contacts' PESEL and e-mail as they are typed.
                foreach (var contact in Contacts(value))
                    contact.InitializeValidationRule();
                // The old patient is unhooked before the swap, so edits to an object no longer
                // shown cannot mark the profile as changed.
                if (patient != null)
                    patient.PropertyChanged -= Data_PropertyChanged;
                SetProperty(ref patient, value);
                if (patient != null)
                    patient.PropertyChanged += Data_PropertyChanged;
                // The contacts told of the new patient as they took it: a patient loaded or saved has no edits.
                hasDataChanges = false;
                // Raised even when the flag was already false, so the save button reevaluates for
                // the new patient.
                DataChangesChanged?.Invoke(this);
            }
        }

        public string Title => LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_PATIENT_DATA, "Title");
        public string Description => LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_PATIENT_DATA, "Description");
        public bool BookmarkIsActive { get => isActive; set => SetProperty(ref isActive, value); }

        public MenuBarModelView BottomMenuBar => null;
        public MenuBarModelView TopMenuBar => null;
        IDockWindowController IControlContent.Controller => controller;

        public PatientProfileContact ContactToMother { get; }
        public PatientProfileContact ContactToFather { get; }
        public PatientProfileContact ContactToTutor { get; }
        public PatientProfileContact Establishment { get; }
        public PatientProfileContact PernamentAddress { get; }

        /// <summary>
        /// With no patient there is nothing to save; otherwise the edit flag or the record's own
        /// new or changed status is enough.
        /// </summary>
        public bool HasDataChanges => Patient != null && (hasDataChanges || Patient.IsStatusNew || Patient.IsStatusChanged);
        /// <summary>
        /// Saving is offered only with a patient and only when the window is not read-only, which
        /// depends on the lock the window takes.
        /// </summary>
        public bool CanDataSave => !IsReadOnly && Patient != null;
        public bool IsReadOnly => controller.IsReadOnly;

        public PatientProfileVM(DWPatientController controller)
        {
            this.controller = controller;
            // Each wrapper is named after the PatientExtensionData property it stands for.
            ContactToMother = new PatientProfileContact(this, nameof(PatientExtensionData.ContactToMother));
            ContactToFather = new PatientProfileContact(this, nameof(PatientExtensionData.ContactToFather));
            ContactToTutor = new PatientProfileContact(this, nameof(PatientExtensionData.ContactToTutor));
            Establishment = new PatientProfileContact(this, nameof(PatientExtensionData.Establishment));
            PernamentAddress = new PatientProfileContact(this, nameof(PatientExtensionData.PernamentAddress));
            // Hooked once here, the wrappers outlive every Patient swap, so contact edits mark
            // changes for whichever patient is shown.
            foreach (var contact in new[] { ContactToMother, ContactToFather, ContactToTutor, Establishment, PernamentAddress })
                contact.PropertyChanged += Data_PropertyChanged;
        }

        /// <summary>
        /// True means saving must stop: there is no patient, or the patient or one of the five
        /// wrappers has errors.
        /// </summary>
        public bool CheckDataToSave() => Patient == null || Patient.HasErrors || ContactToMother.HasErrors || ContactToFather.HasErrors
            || ContactToTutor.HasErrors || Establishment.HasErrors || PernamentAddress.HasErrors;

        public async Task LoadData()
        {
            // A negative id means a new patient: an empty record with empty extension data, and no
            // request is sent.
            if (controller.IdData < 0)
            {
                Patient = new PatientData { ExtensionData = new PatientExtensionData() };
                return;
            }
            // On failure, Patient keeps its previous value and only the message is shown.
            var answer = await controller.RequestServiceFactory.Prepare().GetRepository<PatientRepository>().GetPatientById(controller.IdData);
            if (answer.IsSuccessStatusCode)
                Patient = answer.GetAnswerObject<PatientData>();
            else
                controller.ShowMessageBox(Title, answer.Message, MessageBoxButton.OK);
        }

        /// <summary>
        /// A new patient whose name and PESEL are already stored is not saved again: a visible one
        /// is reported, a deleted one is brought back (when the user may see it) and opened.
        /// </summary>
        public async Task SaveData()
        {
            // The message lists the distinct errors of the patient's contact records, not those of
            // the patient itself; with no patient the list is empty.
            if (CheckDataToSave())
            {
                controller.ShowMessageBox(Title, string.Join(Environment.NewLine, Contacts(Patient).SelectMany(x => x.GetAllError()).Distinct()), MessageBoxButton.OK);
                return;
            }
            var repository = controller.RequestServiceFactory.Prepare().GetRepository<PatientRepository>();
            // The current user's id is passed to the duplicate check and to the undelete.
            var userId = ((IUserIdentity)Thread.CurrentPrincipal.Identity).Id;
            // Only a new patient is checked for duplicates; a stored one goes straight to the
            // update.
            if (controller.IdData < 0)
            {
                // Key is the state of a match, and Value is the stored patient's id, which is used
                // when the record is restored.
                var found = await repository.HasPatientByNameOrPESEL(Patient.Firstname, Patient.Lastname, Patient.PESEL, userId);
                switch (found.Key)
                {
                    case PatientStateInDatabaseEnum.Occurs:
                    case PatientStateInDatabaseEnum.OccursWithRestict:
                        controller.ShowMessageBox(Title, LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PRIMARY_DATA, "DoublePatientData",
                            $"{Patient.Firstname} {Patient.Lastname} {Patient.PESEL}"), MessageBoxButton.OK);
                        return;
                    // The deleted record is restored instead of a second one being saved: the
                    // window's id becomes the found id, and LoadData replaces the typed data with
                    // the stored record, so nothing typed is written.
                    case PatientStateInDatabaseEnum.Deleted:
                        await repository.UndeletePatient(Patient.Firstname, Patient.Lastname, Patient.PESEL, userId);
                        controller.SessionService.Activity.LogActivity(EnumActivity.PatientUndeleted, found.Value);
                        controller.IdData = found.Value;
                        await LoadData();
                        return;
                    case PatientStateInDatabaseEnum.DeletedWithRestrict:
                        controller.ShowMessageBox(Title, LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PRIMARY_DATA, "DoublePatientData",
                            $"{Patient.Firstname} {Patient.Lastname} {Patient.PESEL}"), MessageBoxButton.OK);
                        return;
                }
            }
            // Any other state of the check falls through to here. The saved copy returned by the
            // repository replaces the edited one, which also clears the edit flag through the
            // setter.
            Patient = (PatientData)await repository.UpdatePatientData(Patient);
            // The activity is chosen before IdData is updated: a new patient still has a negative
            // id here and logs PatientCreate, and only the next line gives the window its new id.
            controller.SessionService.Activity.LogActivity(controller.IdData < 0 ? EnumActivity.PatientCreate : EnumActivity.PatientSave, Patient.Id);
            controller.IdData = Patient.Id;
            // Raised again now that the window's id has changed.
            DataChangesChanged?.Invoke(this);
        }

        public void RejectChanges()
        {
            // Discards edits by loading again without awaiting: a stored patient is fetched anew,
            // and a new one becomes an empty record.
            LoadData();
        }

        /// <summary>
        /// An edit of the patient or of a contact (the mother's, the address ...) is a change to save,
        /// which the save button hears of.
        /// </summary>
        private void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes of validation state are not edits, so they neither set the flag nor notify.
            if (e.PropertyName == nameof(PatientData.HasErrors))
                return;
            hasDataChanges = true;
            DataChangesChanged?.Invoke(this);
        }

        /// <summary>
        /// Returns six contact records, including OtherAddress, which has no wrapper here. Missing
        /// records are dropped, and a null patient gives none.
        /// </summary>
        private static IEnumerable<ContactData> Contacts(PatientData data)
        {
            var extension = data?.ExtensionData;
            return new[] { extension?.ContactToMother, extension?.ContactToFather, extension?.ContactToTutor,
                extension?.Establishment, extension?.PernamentAddress, extension?.OtherAddress }.Where(x => x != null);
        }
    }
}
