/*
 * Serves as the authentication module's entry point in the host window. It contributes no modules
 * or settings, answers one cross-module request, and opens employee and team profile windows when
 * open-element events arrive. Initialize stores the window and subscribes the handler.
 * Uninitialize reads that stored window to remove the same subscription, so it must follow
 * Initialize. TryRequest also passes the stored window to the list it builds, so it gets null if
 * called before Initialize.
 */
using BridaZa.Authentication.Controllers;
using BridaZa.Documents.Features.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules.Interfaces;
using System.Collections.Generic;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Modules.EventAggregatorTypes;
using BridaZa.Authentication.Features.Employees.ViewModels;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using System.Threading;

namespace BridaZa.Authentication
{
    public class AuthenticationModuleDefinitions : IBridaZaModuleDefinitions, IBridaZaModuleRequest
    {
        /// <summary>
        /// Set only by Initialize; Uninitialize and TryRequest both read it.
        /// </summary>
        IBridaZaWindow _window;

        public IEnumerable<IBridaZaModule> GetAvaliableModules()
        {
            // Yields an empty sequence, so the module registers nothing of its own.
            yield break;
        }

        public IEnumerable<IBridaZaSetting> GetAvaliableSettings()
        {
            yield break;
        }

        public void Initialize(IBridaZaWindow window)
        {
            _window = window;
            // Unsubscribe is given the same handler method, so the aggregator can match it and
            // remove it.
            window.EventAggregator.GetEvent<OpenElementEvent>().Subscribe(OpenElementEventSubcribe);
        }

        public void Uninitialize()
        {
            _window.EventAggregator.GetEvent<OpenElementEvent>().Unsubscribe(OpenElementEventSubcribe);
        }

        /// <summary>
        /// "BridaZa.Documents.ShowListDocuments" from an employee's window: the employee's list of
        /// documents (parameters: the window's controller, database provider, session, employee id).
        /// </summary>
        public bool TryRequest(string requestType, object[] parameters, out object answer)
        {
            answer = null;
            // For any other request type, fewer than four parameters, or a first parameter of the
            // wrong kind, answer stays null and false is returned. The later parameters are cast
            // directly, so a wrong type there throws instead.
            if (requestType != "BridaZa.Documents.ShowListDocuments" || parameters.Length < 4 || !(parameters[0] is IDockWindowControllerWithListOfDocument controller))
                return false;
            var list = new ListForEmployee(_window, controller, (IDatabaseProvider)parameters[1], (ISessionService)parameters[2],
                (IBridaZaPrincipal)Thread.CurrentPrincipal, System.Convert.ToInt64(parameters[3]));
            list.Initialize();
            answer = list;
            return true;
        }

        void OpenElementEventSubcribe(Stuff.Services.Modules.EventAggregators.EventTypes.OpenElement obj)
        {
            switch (obj.Name)
            {
                case "BridaZa.Documents.Show.Employee":
                    {
                        // Employee profiles pass the event's open mode. The team branch below
                        // calls OpenDocument without it.
                        DocumentLibrary.OpenDocument(new DockWindowDocumentLibrary(typeof(DockWindowEmployeeProfileController), "IconEmployee", obj,
                                Functionalities.UserListUsersEdit, Functionalities.UserListUsersEdit,
                                Functionalities.UserListUsersView),
                            obj.DockWindow.GetWindow() as IBridaZaWindow, obj.OpenMode);
                        break;
                    }
                case "BridaZa.Documents.Show.EmployeeTeam":
                    {
                        // Team profiles require the team right where employee profiles require the
                        // user edit right; both are viewed with the user list right.
                        DocumentLibrary.OpenDocument(new DockWindowDocumentLibrary(typeof(DockWindowEmployeeTeamController), "IconEmployeeTeam", obj,
                                Functionalities.UserEmployeeTeamManage, Functionalities.UserEmployeeTeamManage,
                                Functionalities.UserListUsersView),
                            obj.DockWindow.GetWindow() as IBridaZaWindow);
                        break;
                    }
                default:
                    return;
            }
        }
    }
}
