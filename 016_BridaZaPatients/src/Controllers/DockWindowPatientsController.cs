/*
 * Runs the window listing patients and patient groups. The constructor creates
 * PatientsListViewModel for the current user and makes it the window's content. Initialize builds
 * the list through the list's own Initialize after the base setup. Commands from the list arrive
 * as strings in Response: the open cases go through Publish, which sends an OpenElementEvent on
 * the main window's event aggregator, and deleting shows PatientDeleteViewModel in the inner
 * window. CancelCommand and the message cases close that inner window again.
 */
using System.Threading;
using System.Windows;
using System.Windows.Input;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Principal;
using BridaZa.Documents.Enums;
using BridaZa.Patients.Controllers.Interface;
using BridaZa.Patients.Features.ListOfPatients.ViewModels;
using BridaZa.Patients.Features.Profiles.ViewModels;
using BridaZa.Patients.Resource.Language;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules.EventAggregatorTypes;
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;
using Prism.Commands;

namespace BridaZa.Patients.Controllers
{
    /// <summary>
    /// Controller of the patient list window: it shows the list, opens the patient and group
    /// profiles through OpenElementEvent and the delete screen in its inner window.
    /// </summary>
    public class DockWindowPatientsController : DalbeBex.Content.DockWindows.DockWindowController, IDockWindowPatientController, IDockWindowProviderController
    {
        /// <summary>
        /// Both are read from the main window on every access rather than kept in fields.
        /// </summary>
        public IRequestServiceFactory RequestServiceFactory => BridaZaWindow.RequestServiceFactory;
        public IDatabaseProvider DatabaseProvider => BridaZaWindow.DatabaseProvider;
        public ISessionService SessionService { get; }
        public IUserSetting UserSetting { get; }
        public ICommand CancelCommand { get; }
        public IBridaZaWindow BridaZaWindow { get; }
        public PatientsListViewModel PatientsListViewModel { get; }

        public DockWindowPatientsController(IBridaZaWindow bridaZaWindow, ISessionService session, IUserSetting userSetting) : base()
        {
            Title = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_LIST, "Title");
            BridaZaWindow = bridaZaWindow;
            SessionService = session;
            UserSetting = userSetting;
            // Clearing InnerWindow closes whatever it shows; screens reach this through
            // IDockWindowPatientController.
            CancelCommand = new DelegateCommand(() => InnerWindow = null);

            // The as cast gives null when the current principal is not a UserPrincipal, and the
            // list then receives null.
            PatientsListViewModel = new PatientsListViewModel(this, Thread.CurrentPrincipal as UserPrincipal);
            ComponentsManager.GetComponent<CurrentViewModelComponent>().CurrentViewModel = PatientsListViewModel;
            // The inner window shows only registered views: the delete screen's is its reason form.
            DataTemplateSelector.AddDataTemplate(typeof(PatientDeleteViewModel), typeof(BridaZa.Patients.Features.Profiles.Views.PatientDeleteView));
        }

        /// <summary>
        /// The list builds its filter, commands and view when the window starts.
        /// </summary>
        public override void Initialize()
        {
            // The base setup runs before the list builds its filter, commands and view.
            base.Initialize();
            PatientsListViewModel.Initialize();
        }

        public override void Response(string type, params object[] value)
        {
            // The selected row is read once for every command, including the ones that create a
            // new record and ignore it.
            var selected = PatientsListViewModel.CurrentSelectDocument;
            switch (type)
            {
                case "prevPatient":
                    // Preview and edit send the same event name and differ only in the mode
                    // passed.
                    Publish("BridaZa.Documents.Show.Patient", selected.Id, (int)OpenModeEnum.Preview);
                    break;
                case "editPatient":
                    Publish("BridaZa.Documents.Show.Patient", selected.Id, (int)OpenModeEnum.Edit);
                    break;
                case "prevPatientGroup":
                    // A group is always opened with the default mode 2.
                    Publish("BridaZa.Documents.Show.PatientGroup", selected.Id);
                    break;
                case "newPatient":
                    // A -1 reaches the new-record branch of Publish, so the mode sent there is 0.
                    Publish("BridaZa.Documents.Show.Patient", -1);
                    break;
                case "createPatientsGroup":
                    Publish("BridaZa.Documents.Show.PatientGroup", -1);
                    break;
                case "deletePatient":
                    // Only a row whose Type equals the patient table name opens the delete screen;
                    // with no selection or a row of another type, nothing happens.
                    if (selected != null && selected.Type == PrefixResources.TABLE_NAME)
                        InnerWindow = new PatientDeleteViewModel(this);
                    break;
                case "message":
                    InnerWindow = null;
                    // value[0] is used only when it is a string; any other object becomes null.
                    // The box's callback clears the inner window again when the box closes.
                    ShowMessageBox(Title, value?.Length > 0 ? value[0] as string : string.Empty, MessageBoxButton.OK, (s, e) => InnerWindow = null);
                    // The list is reloaded after every message; the ERROR case leaves it as it
                    // was.
                    PatientsListViewModel.RefreshData();
                    break;
                case "ERROR":
                    InnerWindow = null;
                    // Here ToString turns any object, an exception for instance, into text; a null
                    // first element gives null.
                    ShowMessageBox(Title, value?.Length > 0 ? value[0]?.ToString() : string.Empty, MessageBoxButton.OK, (s, e) => InnerWindow = null);
                    break;
            }
        }

        /// <summary>
        /// An id of zero or more opens that record in the mode given (2, PreViewMode, unless told);
        /// -1 opens a new one (mode 0). The document library asks the right of the mode.
        /// </summary>
        private void Publish(string name, int id, int openMode = 2)
        {
            // Zero counts as a stored id. Example: Publish(name, 7) sends id 7 with mode 2, while
            // Publish(name, -1) sends no id and mode 0, whatever openMode holds.
            if (id >= 0)
                BridaZaWindow.EventAggregator.GetEvent<OpenElementEvent>().Publish(new OpenElement(name, id, this, openMode));
            else
                BridaZaWindow.EventAggregator.GetEvent<OpenElementEvent>().Publish(new OpenElement(name, this, 0));
        }
    }
}
