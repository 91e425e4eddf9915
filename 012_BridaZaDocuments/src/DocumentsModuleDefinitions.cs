using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Authentication.Principal;
using BridaZa.Documents.Controlers;
using BridaZa.Documents.ViewModels;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules.EventAggregatorTypes;
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;
using BridaZa.Stuff.Services.Modules.Interfaces;

namespace BridaZa.Documents
{
    /// <summary>
    /// The list of documents for the other parts: the window's requests for the list shown inside a
    /// patient's, employee's or staff member's window, and the list in a dock window of its own when
    /// an OpenElementEvent names it. This class adds no modules or settings of its own.
    /// </summary>
    public class DocumentsModuleDefinitions : IBridaZaModuleDefinitions, IBridaZaModuleRequest
    {
        public const string LIST_DOCUMENTS = "BridaZa.Documents.ShowListDocuments";
        public const string LIST_WINDOW_NAME = "ListOfDocuments";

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
            _bridaZaWindow.EventAggregator.GetEvent<OpenElementEvent>().Subscribe(OpenElementEventSubcribe);
        }

        public void Uninitialize()
        {
            _bridaZaWindow.EventAggregator.GetEvent<OpenElementEvent>().Unsubscribe(OpenElementEventSubcribe);
        }

        private void OpenElementEventSubcribe(OpenElement obj)
        {
            switch (obj.Name)
            {
                case ListOfDocumentsControler.LIST_STUDY:
                case LIST_DOCUMENTS:
                    // One list window; asking again brings it forward.
                    DockWindow dockWindow = _bridaZaWindow.DockWindowManager.DockWindowList.FirstOrDefault(x => x.Name == LIST_WINDOW_NAME);
                    if (dockWindow == null)
                    {
                        var controller = new ListOfDocumentsControler(_bridaZaWindow, _bridaZaWindow.ConnectionProvider, _bridaZaWindow.Session);
                        dockWindow = new DockWindow(controller, controller.Title, LIST_WINDOW_NAME);
                        _bridaZaWindow.DockWindowManager.AddDockWindow(dockWindow);
                        // An empty request shows the list itself.
                        controller.Response(string.Empty);
                    }
                    _bridaZaWindow.DockWindowManager.ShowAndActivateDockWindow(dockWindow);
                    break;
            }
        }

        /// <summary>
        /// The list of studies inside another window: parameters are that window's controller, its database
        /// (a connection provider, else the main window's is used) and its session. Inside a
        /// patient's window the list shows the patient's columns.
        /// </summary>
        public bool TryRequest(string requestType, object[] parameters, out object answer)
        {
            answer = null;
            // LIST_DOCUMENTS with an employee's id (the employee profile's list) is BridaZa.Authentication's
            // ListForEmployee, which this list does not filter by.
            if (requestType != ListOfDocumentsControler.LIST_STUDY)
                return false;
            var controller = (IDockWindowController)parameters[0];
            var provider = parameters.ElementAtOrDefault(1) as IConnectionProvider ?? _bridaZaWindow.ConnectionProvider;
            var session = parameters.ElementAtOrDefault(2) as ISessionService ?? _bridaZaWindow.Session;
            var list = new ListOfDocumentViewModel(_bridaZaWindow, controller, provider, session, (UserPrincipal)Thread.CurrentPrincipal,
                columns: controller is IListDocumentPatientInfo ? ListOfDocumentViewModel.PatientColumns : null);
            list.Initialize();
            answer = list;
            return true;
        }
    }
}
