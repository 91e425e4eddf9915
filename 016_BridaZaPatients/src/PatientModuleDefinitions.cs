/*
 * Declares no modules or settings. Once Initialize runs, it handles OpenElementEvent by opening
 * patient or patient-group documents in a dock window. The handler chooses the controller type and
 * image key from the event's Name. It passes these, the event itself and three functionality
 * constants to DocumentLibrary.OpenDocument. Initialize must run before Uninitialize, which reads
 * the stored window.
 */
using System.Collections.Generic;
using BridaZa.Patients.Controllers;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules;
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;
using BridaZa.Stuff.Services.Modules.Interfaces;
using BridaZa.Documents.Features.Documents;
using BridaZa.Documents.Enums;
using EventAggregatorTypes = BridaZa.Stuff.Services.Modules.EventAggregatorTypes;

namespace BridaZa.Patients
{
    public class PatientModuleDefinitions : IBridaZaModuleDefinitions
    {
        /// <summary>
        /// Set by Initialize. Uninitialize needs it to detach the same handler it attached.
        /// </summary>
        IBridaZaWindow _bridaZaWindow;

        public IEnumerable<IBridaZaModule> GetAvaliableModules()
        {
            yield break;
        }

        public IEnumerable<IBridaZaSetting> GetAvaliableSettings()
        {
            yield break;
        }

        public void Initialize(IBridaZaWindow window)
        {
            _bridaZaWindow = window;
            _bridaZaWindow.EventAggregator.GetEvent<EventAggregatorTypes.OpenElementEvent>().Subscribe(OpenElementEventSubcribe);
        }
        public void Uninitialize()
        {
            _bridaZaWindow.EventAggregator.GetEvent<EventAggregatorTypes.OpenElementEvent>().Unsubscribe(OpenElementEventSubcribe);
        }

        private void OpenElementEventSubcribe(OpenElement obj)
        {
            // Names other than these two cases fall through and nothing happens.
            switch (obj.Name)
            {

                case "BridaZa.Documents.Show.Patient":
                    // The window comes from the event's own dock window via "as", so it is null
                    // when that window is not an IBridaZaWindow. OpenMode is cast straight to
                    // OpenModeEnum.
                    DocumentLibrary.OpenDocument(new DockWindowDocumentLibrary(
                        typeof(DWPatientController),
                        "Application.Image.Patient",
                        obj,
                        Stuff.Providers.Users.Functionalities.PATIENTS_NAVIGATION_SHOW_ADD,
                        Stuff.Providers.Users.Functionalities.PATIENTS_NAVIGATION_SHOW_EDIT,
                        Stuff.Providers.Users.Functionalities.PATIENTS_NAVIGATION_SHOW_LOOK),
                                    obj.DockWindow.GetWindow() as IBridaZaWindow, (OpenModeEnum)obj.OpenMode);
                    break;
                case "BridaZa.Documents.Show.PatientGroup":

                    // Has the same shape as the patient case, but with the group controller and
                    // image key.
                    DocumentLibrary.OpenDocument(new DockWindowDocumentLibrary(
                        typeof(DWPatientGroupController),
                        "Application.Image.PatientGroup",
                        obj,
                        Stuff.Providers.Users.Functionalities.PATIENTS_GROUP_NAVIGATION_SHOW_ADD,
                        Stuff.Providers.Users.Functionalities.PATIENTS_GROUP_NAVIGATION_SHOW_ADD,
                        Stuff.Providers.Users.Functionalities.PATIENTS_NAVIGATION_SHOW_LOOK),
                                   obj.DockWindow.GetWindow() as IBridaZaWindow, (OpenModeEnum)obj.OpenMode);
                    break;
            }

        }
    }
}
